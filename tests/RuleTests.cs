/*
 * Checks the static helpers with fixed inputs: RobotConfig's angle, length and position
 * conversions in both directions, and LinkedVectorList's index-based add, get, indexOf, remove and
 * toString.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The public calls that the scripts rest on: RobotConfig's conversions and LinkedVectorList.
/// </summary>
public class RuleTests
{
    [Fact]
    public void AngleConversionsTakeEachBranch()
    {
        Assert.Equal(90, RobotConfig.worldDegreesToPoseDegrees(0));
        Assert.Equal(0, RobotConfig.worldDegreesToPoseDegrees(270));
        Assert.Equal(0, RobotConfig.poseDegreesToWorldDegrees(90));
        Assert.Equal(270, RobotConfig.poseDegreesToWorldDegrees(0));
    }

    [Fact]
    public void LengthsAndPositionsConvertThereAndBack()
    {
        Assert.Equal(23.58f, RobotConfig.fieldLengthToWorldLength(16.46f), 3);
        Assert.Equal(16.46f, RobotConfig.worldLengthToFieldLength(23.58f), 3);
        Vector3 world = RobotConfig.fieldPositionToWorldPosition(new Vector3(1, 2, 0));
        // Both sides go through ToString, which prints two decimals, so -10.357 only has to round
        // to -10.36.
        Assert.Equal(new Vector3(-10.357f, -3.02f, 270).ToString(), world.ToString());
        // Unity's Vector3 == allows a tiny float difference, so the round trip need not be
        // bit-exact.
        Assert.True(RobotConfig.worldPositionToFieldPosition(world) == new Vector3(1, 2, 0));
    }

    [Fact]
    public void LinkedVectorListAddsGetsFindsAndRemoves()
    {
        LinkedVectorList list = new LinkedVectorList();
        Assert.Equal(0, list.size());
        list.add(new Vector3(2, 0, 0));
        list.add(new Vector3(4, 0, 0));
        // Inserting at 0 and then at 2 gives 1, 2, 3, 4. Index 9 is past the end, yet the size
        // becomes 5 and toString shows 5 last, so the item is appended.
        list.add(0, new Vector3(1, 0, 0));
        list.add(2, new Vector3(3, 0, 0));
        list.add(9, new Vector3(5, 0, 0));
        Assert.Equal(5, list.size());
        Assert.True(list.get(2) == new Vector3(3, 0, 0));
        // An out-of-range get gives Vector3.zero instead of throwing.
        Assert.True(list.get(9) == Vector3.zero);
        Assert.Equal(-1, list.indexOf(new Vector3(9, 0, 0)));
        // Removing index 0 leaves 2, 3, 4, 5, and removing index 1 then drops 3; toString ends
        // with a trailing space.
        list.remove(0);
        list.remove(1);
        Assert.Equal("(2.00, 0.00, 0.00) (4.00, 0.00, 0.00) (5.00, 0.00, 0.00) ", list.toString());
    }
}
