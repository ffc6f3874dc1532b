// The scene that Unity would load for the scripts in src/: its objects, components and fields, built
// inactive and then activated.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

static class Scene
{
    public static void load()
    {
        // Clears any earlier scene, its input and the clipboard, so loading again starts fresh.
        Engine.reset();
        // Roots are made inactive, so no script here gets Awake until the loop at the end, after
        // every field below is wired.
        GameObject camera = make("Camera", null);
        Camera view = camera.AddComponent<Camera>();
        view.orthographicSize = 7;
        // 2 × 7 world units over 1400 pixels gives 0.01 units a pixel, and pixel (1400, 700) lands
        // on the camera at (0, 0).
        view.pixelWidth = 2800;
        view.pixelHeight = 1400;
        camera.transform.position = new Vector3(0, 0, -10);
        SequenceManager manager = camera.AddComponent<SequenceManager>();
        ImageMovement movement = camera.AddComponent<ImageMovement>();
        movement.fieldImage = make("Field", null).AddComponent<SpriteRenderer>();
        // 23.58 by 11.76 centred on the origin gives extents of 11.79 and 5.88.
        movement.fieldImage.bounds = new Bounds(Vector3.zero, new Vector3(23.58f, 11.76f, 0));
        GameObject robots = make("Robots", null);
        make("EventSystem", null).AddComponent<EventSystem>();
        GameObject canvas = make("Canvas", null);
        // The prefab root is left out of activation below, so the templates never get Awake, Start
        // or Update, and GameObject.Find can't see them. Only Instantiate copies placed under an
        // active parent come alive.
        GameObject prefabs = make("Prefabs", null);

        GameObject move = make("Move", prefabs);
        TrajectoryModule trajectory = move.AddComponent<TrajectoryModule>();
        trajectory.xInput = input("X", move);
        trajectory.yInput = input("Y", move);
        trajectory.rotInput = input("Rot", move);
        GameObject routine = make("Routine", prefabs);
        routine.AddComponent<SequenceModule>().sequenceInputField = input("Name", routine);
        GameObject action = make("Action", prefabs);
        TMP_Dropdown dropdown = action.AddComponent<CommandModule>().dropdown = make("Dropdown", action).AddComponent<TMP_Dropdown>();
        dropdown.captionText = make("Label", dropdown.gameObject).AddComponent<TextMeshProUGUI>();
        GameObject row = make("ActionRow", prefabs);
        row.AddComponent<ConfigCommandModule>().commandInputField = input("Name", row);
        GameObject robot = make("Robot", prefabs);
        robot.AddComponent<RobotConfig>().sprite = robot.AddComponent<SpriteRenderer>();
        // In world units, the handle's circle sits 0.45 above the robot's with radius 0.1, so it
        // starts 0.35 out, past the body's 0.32; at scale 1 the two circles don't overlap.
        robot.AddComponent<CircleCollider2D>().radius = 0.32f;
        GameObject handle = make("Handle", robot);
        handle.transform.localPosition = new Vector3(0, 0.45f, 0);
        RotateParent rotate = handle.AddComponent<RotateParent>();
        rotate.sprite = handle.AddComponent<SpriteRenderer>();
        rotate.collider = handle.AddComponent<CircleCollider2D>();
        rotate.collider.radius = 0.1f;

        DragList items = make("Sequence", canvas).AddComponent<DragList>();
        // The RectTransform type is passed so that this cast holds.
        items.sequenceList = (RectTransform)make("List", items.gameObject, typeof(RectTransform)).transform;
        // The list and the manager share the same prefab objects.
        items.trajectoryModule = manager.trajectoryModule = move;
        items.sequenceModule = manager.sequenceModule = routine;
        items.commandModule = manager.commandModule = action;
        DragList rows = make("Actions", canvas).AddComponent<DragList>();
        rows.sequenceList = (RectTransform)make("List", rows.gameObject, typeof(RectTransform)).transform;
        rows.configCommandModule = manager.configCommandModule = row;
        // Stays hidden after the loop below, which activates only roots; this panel shows only
        // after open Canvas/Actions.
        rows.gameObject.SetActive(false);
        SpawnRobot spawner = make("Spawner", canvas).AddComponent<SpawnRobot>();
        spawner.robot = manager.robot = robot;
        spawner.robotList = manager.robotList = robots;
        manager.sequenceParent = items.sequenceList;
        manager.configCommandList = rows.sequenceList;
        manager.rawValues = make("RawValues", canvas).AddComponent<TextMeshProUGUI>();
        manager.generatedValues = make("Generated", canvas).AddComponent<TextMeshProUGUI>();
        make("RobotPositionText", canvas).AddComponent<TextMeshProUGUI>();

        // Iterates a copy of the roots, since Awake during activation may make new objects, which
        // join the roots list.
        foreach (Transform root in Engine.roots.Where(root => root != prefabs.transform).ToList())
        {
            root.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// A root starts inactive; a child is active under its parent.
    /// </summary>
    static GameObject make(string name, GameObject parent, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        // SetParent then moves the object from the roots into its parent's children, keeping its
        // local pose.
        g.SetActive(parent != null);
        g.transform.SetParent(parent?.transform, false);
        return g;
    }

    static TMP_InputField input(string name, GameObject parent)
    {
        return make(name, parent).AddComponent<TMP_InputField>();
    }
}
