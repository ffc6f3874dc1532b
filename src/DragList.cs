/*
 * Creates new sequence entries from prefabs under sequenceList and holds the entry being dragged,
 * which Module instances set and clear during a drag. Each new entry is named with the one-letter
 * tag that SequenceManager checks to tell entry kinds apart.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragList : MonoBehaviour
{

    /// <summary>
    /// Null when no drag is in progress; Module.OnPointerEnter only reorders while this is set.
    /// </summary>
    public GameObject draggedObject { get; set; }

    public RectTransform sequenceList;
    public GameObject trajectoryModule;
    public GameObject sequenceModule;
    public GameObject commandModule;
    public GameObject configCommandModule;



    void Awake()
    {
        draggedObject = null;
    }

    public void addTrajectory()
    {
        GameObject t = Instantiate(trajectoryModule, sequenceList);
        t.name = "T";
        // Fills the new entry's input fields from its current x, y and rot.
        t.GetComponent<TrajectoryModule>().setPosition();
    }

    public void addSequence()
    {
        GameObject s = Instantiate(sequenceModule, sequenceList);
        s.name = "S";
    }

    public void addCommand()
    {
        GameObject c = Instantiate(commandModule, sequenceList);
        c.name = "C";
    }
    public void addConfigCommand()
    {
        GameObject m = Instantiate(configCommandModule, sequenceList);
        m.name = "M";
    }
}
