/*
 * Button handler that adds a robot marker under robotList at the prefab's own position;
 * SequenceManager then writes it as a P line.
 */
using UnityEngine;

public class SpawnRobot : MonoBehaviour
{
    public GameObject robot;

    public GameObject robotList;

    public void spawnAtCenter()
    {
        Instantiate(robot, robotList.transform);
    }
}
