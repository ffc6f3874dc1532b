/*
 * Plays scripted user input through Host.Run and compares everything the print commands wrote. The
 * plan text kept under the "Raw Values" PlayerPrefs key decides the starting scene, and
 * Canvas/RawValues shows how edits were written back. Each print ends its value with a newline, so
 * the raw text shows a blank last line.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// What a user does, typed into the host's loop; each test starts a fresh scene with a
/// PlayerPrefs file of its own.
/// </summary>
public class UserTests
{
    public UserTests()
    {
        // xUnit builds a new instance for each test, so every test gets an unused temp file and no
        // saved plan carries over.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    }

    /// <summary>
    /// Joins the commands into one newline-separated script, runs it to the end and returns all
    /// console text printed while it ran.
    /// </summary>
    static string run(params string[] commands)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Host.Run(new StringReader(string.Join("\n", commands)));
        return output.ToString();
    }

    static string start(string plan, params string[] commands)
    {
        PlayerPrefs.SetString("Raw Values", plan);
        return run(commands);
    }

    [Fact]
    public void StartRebuildsTheSavedPlan()
    {
        // With nothing saved, the scene starts with one sequence named FirstSequence.
        Assert.Equal("S FirstSequence\n\n", run("print Canvas/RawValues"));
        string plan = "P 8.23 4.108 90\nA Shoot\nS Auto\nT 1 2 90\nC Shoot\n";
        // Sequence rows include headers: row 0 is "S Auto", row 1 the trajectory and row 2 the
        // command. The P line comes back unchanged.
        Assert.Equal(plan + "\n2\nShoot\nShoot\n", start(plan, "print Canvas/RawValues", "print Canvas/Sequence/List/1/Y",
            "print Canvas/Sequence/List/2/Dropdown", "print Canvas/Actions/List/0/Name"));
    }

    [Fact]
    public void PlanIsSavedEveryFrameAndCopied()
    {
        Assert.Equal("S FirstSequence\nS Second\n\n", run("click Canvas/Sequence addSequence",
            "type Canvas/Sequence/List/1/Name Second", "click Camera copySequenceToClipboard", "print clipboard"));
        // A second start reads the file again.
        PlayerPrefs.path = PlayerPrefs.path;
        // Nothing is seeded here, so this text can only come from the file that the first run
        // saved.
        Assert.Equal("S FirstSequence\nS Second\n\n", run("print Canvas/RawValues"));
    }

    [Fact]
    public void AddButtonsAddListItems()
    {
        // New trajectory rows start at 0 0 0, a new sequence has an empty name, a new command
        // takes the first action, and A lines are written before S lines.
        Assert.Equal("0\n0\n0\nShoot\nA Shoot\nS FirstSequence\nT 0 0 0\nS \nC Shoot\n\n", run("open Canvas/Actions",
            "click Canvas/Actions addConfigCommand", "type Canvas/Actions/List/0/Name Shoot", "click Canvas/Sequence addTrajectory", "click Canvas/Sequence addSequence",
            "click Canvas/Sequence addCommand", "print Canvas/Sequence/List/1/X", "print Canvas/Sequence/List/1/Y",
            "print Canvas/Sequence/List/1/Rot", "print Canvas/Sequence/List/3/Dropdown", "print Canvas/RawValues"));
    }

    [Fact]
    public void ListItemsAreEdited()
    {
        string output = start("A Intake\nA Shoot\nS Auto\nT 0 0 0\nC Intake\nS Other\n", "type Canvas/Sequence/List/1/X 1",
            "type Canvas/Sequence/List/1/Y 2", "type Canvas/Sequence/List/1/Rot 90", "type Canvas/Sequence/List/1/Y abc",
            "type Canvas/Sequence/List/0/Name Renamed", "choose Canvas/Sequence/List/2/Dropdown 1",
            "click Canvas/Sequence/List/3 closeModule", "drag Canvas/Sequence/List/2 Canvas/Sequence/List/0",
            "print Canvas/RawValues");
        // Typing "abc" leaves Y at 2, dropdown index 1 picks Shoot, closing row 3 removes S Other,
        // and the command dragged to row 0 is written before S Renamed.
        Assert.Equal("A Intake\nA Shoot\nC Shoot\nS Renamed\nT 1 2 90\n\n", output);
    }

    [Fact]
    public void ActionRowsAreTheCommandListAndRefreshKeepsChoices()
    {
        // After Shoot is renamed to Score, the Park command keeps Park, while the command that
        // named Shoot falls back to the first action, Intake.
        Assert.Equal("A Intake\nA Score\nA Park\nS Auto\nC Park\nC Intake\n\n", start("A Intake\nA Shoot\nA Park\nS Auto\nC Park\nC Shoot\n",
            "open Canvas/Actions", "type Canvas/Actions/List/1/Name Score", "click Camera refreshDropdowns", "print Canvas/RawValues"));
    }

    [Fact]
    public void JavaIsGeneratedAndCopied()
    {
        string output = start("A Shoot\nS Auto\nT 1 2 90\nT 3 4 0\nT 5 6 0\nC Shoot\nS Other\nC Shoot\n",
            "click Camera generateCode", "click Camera copyGeneratedToClipboard", "print Canvas/Generated", "print clipboard");
        // The generated text is printed before the clipboard, so equal halves mean the copy is
        // exact.
        Assert.Equal(output.Substring(0, output.Length / 2), output.Substring(output.Length / 2));
        Assert.Contains("m_chooser.setDefaultOption(\"Auto\", Auto());\n        m_chooser.addOption(\"Other\", Other());", output);
        Assert.Contains("position1 = getPose(1, 2, 90);\n        Pose2d position2 = getPose(3, 4, 0);\n        Pose2d position3 = getPose(5, 6, 0);", output);
        Assert.Contains("resetOdometryFromPosition(position1)", output);
        // In this routine only position3's drive command gets true.
        Assert.Contains("Command driveToPosition2 = new TrajectoryDriveCommand(position2, List.of(), false);\n" +
            "        Command driveToPosition3 = new TrajectoryDriveCommand(position3, List.of(), true);\n        Command command0 = new Shoot;", output);
        Assert.Contains("resetOdo,\n            driveToPosition2,\n            driveToPosition3,\n            command0\n            );", output);
        // The first trajectory only resets odometry and gets no drive command.
        Assert.DoesNotContain("driveToPosition1", output);
    }

    [Fact]
    public void RobotMarkersAreDraggedTurnedAndDeleted()
    {
        // The marker is white when spawned and green while held. Moving it 100 px right shows
        // (8.93, 4.11, 90) and copies that to the clipboard. The shift-drag turns it to 30, which
        // is world 300 under the angle rules. At y 30 it turns red. The plan stays unchanged.
        Assert.Equal("(0.00, 0.00, 0.00) 0.00 RGBA(1.000, 1.000, 1.000, 1.000)\n(0.00, 0.00, 0.00) 0.00 RGBA(0.000, 0.750, 0.000, 0.800)\n" +
            "(8.93, 4.11, 90.00)\n(8.93, 4.11, 90.00)\n(8.93, 4.11, 30.00)\n(1.00, -6.70, 0.00) 300.00 RGBA(1.000, 0.000, 0.000, 1.000)\nS FirstSequence\n\n",
            run("click Canvas/Spawner spawnAtCenter", "print Robots/0", "mouse 1400 700 down", "print Robots/0", "mouse 1500 700",
            "print Canvas/RobotPositionText", "print clipboard", "mouse 1500 700 up", "hold LeftShift", "mouse 1500 783 down",
            "mouse 1700 807", "mouse 1700 807 up", "print Canvas/RobotPositionText", "mouse 1500 700 down",
            "mouse 1500 30", "print Robots/0", "mouse 1500 30 up", "frame", "print Canvas/RawValues"));
    }

    [Fact]
    public void MovePoseIsPickedFromAMarker()
    {
        // After selectTrajectoryPosition, a click on the marker for the P pose copies that pose
        // into row 1.
        Assert.Equal("P 8.23 4.108 90\nS Auto\nT 8.23 4.108 90\n\n", start("P 8.23 4.108 90\nS Auto\nT 0 0 0\n",
            "click Canvas/Sequence/List/1 selectTrajectoryPosition", "mouse 1400 700 down", "print Canvas/RawValues"));
    }

    [Fact]
    public void FieldViewPansZoomsAndResets()
    {
        // A drag of 100 px left and down pans to (1, -1), and the far drag stops x at 11.79.
        // Scrolling 10 shrinks the size to 0.5, while -20 grows it only to 12. Space restores the
        // start view.
        Assert.Equal("(1.00, -1.00, -10.00) 0.00 size 7\n(11.79, 0.00, -10.00) 0.00 size 7\n(11.79, 0.00, -10.00) 0.00 size 0.5\n" +
            "(11.79, 0.00, -10.00) 0.00 size 12\n(0.00, 0.00, -10.00) 0.00 size 7\n", run("mouse 1400 700 down", "mouse 1300 800",
            "print Camera", "mouse -2000 700", "print Camera", "mouse -2000 700 up", "scroll 10", "print Camera", "scroll -20",
            "print Camera", "key Space", "print Camera"));
    }

    [Fact]
    public void GeneratorRoutineRules()
    {
        // Rows placed before any S line form a routine named autonomousProgram, which becomes the
        // default option.
        string output = start("T 1 1 0\nC Shoot\nS Empty\n", "click Camera generateCode", "print Canvas/Generated");
        Assert.Contains("m_chooser.setDefaultOption(\"autonomousProgram\", autonomousProgram());", output);
        Assert.Contains("resetOdo,\n            command0\n            );", output);
        // A sequence with no rows still gets a resetOdo InstantCommand, and its group holds only
        // that command.
        Assert.Contains("Empty(){\n        DrivetrainSubsystem m_drivetrainSubsystem = DrivetrainSubsystem.getInstance();\n\n\n" +
            "        Command resetOdo = new InstantCommand();\n\n\n\n" +
            "        return new SequentialCommandGroup(\n            resetOdo\n            );", output);
        // Where the decimal separator is a comma, the Java still takes a decimal point.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Only the decimal separator changes from the invariant culture, so the plan's "1,5"
        // parses as 1.5.
        CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = "," } };
        try
        {
            Assert.Contains("Pose2d position1 = getPose(1.5, -2.25, 90);", start("S Auto\nT 1,5 -2,25 90\n", "click Camera generateCode", "print Canvas/Generated"));
        }
        finally
        {
            // Runs in finally, so a failed assertion cannot leave the comma culture in place for
            // later tests on this thread.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
