/*
 * Keeps the autonomous plan as text lines: "P x y heading" for robot markers, "A name" for
 * available commands, and "S name", "T x y rot" and "C name" for sequence entries. The plan is
 * saved in PlayerPrefs. Awake loads the text and builds markers, entries and the command-config
 * list from it. Each LateUpdate rebuilds the text from the scene and refreshes commandList from
 * the config list. generation turns the saved text into a Java command factory. The main camera
 * must carry this component, because other scripts look it up there.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TMPro;

public class SequenceManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key for the plan text. A missing key loads a single sequence line.
    /// </summary>
    private string key = "Raw Values";
    public string sequence;

    /// <summary>
    /// CommandModule dropdowns read from this. It is built from A lines on load and replaced from
    /// the config list each frame while that list is shown.
    /// </summary>
    public List<string> commandList;

    public Transform sequenceParent;
    
    public GameObject trajectoryModule;
    public GameObject sequenceModule;
    public GameObject commandModule;
    public GameObject robot;
    public GameObject robotList;
    public TMP_Text rawValues;

    public TMP_Text generatedValues;
    private string code;

    public LinkedVectorList robotPositionList = new LinkedVectorList();

    public Transform configCommandList;
    public GameObject configCommandModule;

    /// <summary>
    /// Set by TrajectoryModule.selectTrajectoryPosition along with tm. While it is true, markers
    /// turn blue and clicking one copies its pose into tm.
    /// </summary>
    public bool isOnSelect;
    public TrajectoryModule tm;


    void Awake()
    {
        sequence = PlayerPrefs.GetString(key, "S FirstSequence");
        // processSequence must run first, because it builds commandList, which setConfigList
        // reads.
        processSequence();
        setConfigList();
    }

    public void processSequence()
    {
        // A trailing newline gives an empty last line whose first word is "", which matches no
        // tag.
        string[] lines = sequence.Split('\n');

        // Replaced before the loop, so A lines are present when later C lines build their
        // dropdowns; setSequence writes A lines ahead of entries.
        commandList = new List<string>();

        foreach (string line in lines)
        {
            string[] words = line.Split(' ');
            if (words[0] == "P")
            {
                robotPositionList.add(new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3])));
            } else if(words[0] == "A")
            {
                commandList.Add(words[1]);
            } else if(words[0] == "S")
            {
                // Entries are created in line order, so sibling order matches the text.
                GameObject s = Instantiate(sequenceModule, sequenceParent);
                s.name = "S";
                s.GetComponent<SequenceModule>().configure(words[1]);
            } else if (words[0] == "T")
            {
                GameObject t = Instantiate(trajectoryModule, sequenceParent);
                t.name = "T";
                t.GetComponent<TrajectoryModule>().configure(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3]));
            } else if (words[0] == "C")
            {
                GameObject c = Instantiate(commandModule, sequenceParent);
                c.name = "C";
                c.GetComponent<CommandModule>().configure(words[1]);
            }
        }
        // Markers are spawned only after every line is read; RobotConfig.configure converts each
        // field pose to world coordinates.
        for(int i = 0; i < robotPositionList.size(); i++)
        {
            GameObject r = Instantiate(robot, robotList.transform);

            r.GetComponent<RobotConfig>().configure(robotPositionList.get(i));
        }
    }

    public void refreshDropdowns()
    {
        foreach(Transform t in sequenceParent)
        {
            if (t.name == "C")
            {
                CommandModule c = t.GetComponent<CommandModule>();
               
                // Re-runs configure with the current choice, which rebuilds the options from
                // commandList and keeps that choice if the name still exists, or else moves to the
                // first option.
                c.configure(c.getCommand());
            }
        }
    }

    void LateUpdate()
    {
        // setSequence writes the commandList from the previous frame, so a config edit reaches the
        // text one frame later.
        setSequence();
        processConfigCommandList();
    }

    /// <summary>
    /// Writes P lines for each marker, then A lines, then entries in sibling order. Entries are
    /// recognised only by the names T, C and S given at creation, and any other child is skipped.
    /// The text is stored in PlayerPrefs every frame. A marker at the world origin with rotation 0
    /// writes "P 8.23 4.108 90".
    /// </summary>
    public void setSequence()
    {
        string sq = "";
        foreach (Transform marker in robotList.transform)
        {
            Vector3 pose = marker.GetComponent<RobotConfig>().getFieldPose();
            sq += string.Format("P {0} {1} {2}\n", pose.x, pose.y, pose.z);
        }

        foreach(string s in commandList){
            sq += "A " + s + "\n";
        }

        foreach (Transform t in sequenceParent)
        {
            string type = t.name;
            if (type == "T")
            {
                Vector3 pos = t.GetComponent<TrajectoryModule>().getPose();
                sq += string.Format("T {0} {1} {2}\n", pos.x, pos.y, pos.z);
            } else if(type == "C")
            {
                string command = t.GetComponent<CommandModule>().getCommand();

                sq += "C " + command + "\n";

                
            } else if(type == "S")
            {
                string s = t.GetComponent<SequenceModule>().getSequenceName();
                sq += "S " + s + "\n";
            }
        }

        sequence = sq;
        PlayerPrefs.SetString(key, sequence);

        // The raw text is updated only while its display is active.
        if (rawValues.gameObject.activeSelf)
        {
            rawValues.text = sequence;
        }
    }
    public void generateCode()
    {
        // Builds from the text saved by the latest setSequence, not from the scene directly.
        code = generation();
        generatedValues.text = code;
    }

    public void copySequenceToClipboard()
    {
        GUIUtility.systemCopyBuffer = sequence;
    }

    public void copyGeneratedToClipboard()
    {
        GUIUtility.systemCopyBuffer = code;
    }

    public void processConfigCommandList()
    {
        // Only while the config list is shown; its children's names, blanks included and in
        // sibling order, replace commandList entirely.
        if (configCommandList.gameObject.activeSelf)
        {
            List<string> commands = new List<string>();
            foreach (Transform t in configCommandList)
            {
                commands.Add(t.GetComponent<ConfigCommandModule>().getConfigName());
            }
            commandList = commands;
        }
    }

    public void setConfigList()
    {
        setConfigListRecursively(0);
    }

    /// <summary>
    /// Adds one config entry per command, starting at index i; recursion depth equals the number of
    /// commands.
    /// </summary>
    public void setConfigListRecursively(int i)
    {
        if(i >= commandList.Count)
        {
            return;
        }
        GameObject c = Instantiate(configCommandModule, configCommandList);
        c.name = "M";
        c.GetComponent<ConfigCommandModule>().configure(commandList[i]);
        setConfigListRecursively(i+1);
    }

    /// <summary>
    /// Produces a Java class source from the plan text. Only S, T and C lines are read; P and A
    /// lines are ignored. Each S line opens a routine, and later T and C lines belong to the latest
    /// routine.
    /// </summary>
    public string generation()
    {
        string header = "package frc.robot.factories;\n";
        string imports = "import edu.wpi.first.math.geometry.*;\nimport edu.wpi.first.wpilibj.smartdashboard.SendableChooser;\nimport edu.wpi.first.wpilibj.smartdashboard.SmartDashboard;\nimport edu.wpi.first.wpilibj2.command.Command;\nimport edu.wpi.first.wpilibj2.command.InstantCommand;\nimport edu.wpi.first.wpilibj2.command.SequentialCommandGroup;\nimport edu.wpi.first.wpilibj2.command.WaitCommand;\nimport frc.robot.commands.*;\nimport frc.robot.commands.SetSubsystemCommand.*;\nimport frc.robot.subsystems.DrivetrainSubsystem;\nimport static frc.robot.Constants.*;\nimport java.util.List;\n\n";
        string body = "public class AutonomousCommandFactory {\n\n    " +
            "public static SendableChooser<Command> m_chooser = new SendableChooser<>();\n" +
            "    public static void swapAutonomousCommands() {\n";

        List<GenerateSequenceModule> sequenceModules = new List<GenerateSequenceModule>();

        foreach (string line in sequence.Split('\n'))
        {
            string[] words = line.Split(' ');
            if (words[0] == "S")
            {
                sequenceModules.Add(new GenerateSequenceModule(words[1]));
            } else if(words[0] ==  "T")
            {
                // A T or C line before any S line opens a routine named autonomousProgram.
                if(sequenceModules.Count == 0)
                {
                    sequenceModules.Add(new GenerateSequenceModule("autonomousProgram"));
                }
                // The plan's numbers are in the current culture, as setSequence writes them; Java
                // takes them with a decimal point.
                sequenceModules[sequenceModules.Count - 1].Add(new GenerationModule("T", "driveToPosition", float.Parse(words[1]).ToString(CultureInfo.InvariantCulture) + ", " +
                    float.Parse(words[2]).ToString(CultureInfo.InvariantCulture) + ", " + float.Parse(words[3]).ToString(CultureInfo.InvariantCulture)));
            }else if(words[0] == "C")
            {
                if (sequenceModules.Count == 0)
                {
                    sequenceModules.Add(new GenerateSequenceModule("autonomousProgram"));
                }
                // Only the first word after C is kept; anything after another space is dropped.
                sequenceModules[sequenceModules.Count - 1].Add(new GenerationModule("C", "command", words[1]));
            }
        }

        bool isFirstSequence = true;
        foreach(GenerateSequenceModule g in sequenceModules)
        {
            // The first routine becomes the chooser's default option, and the rest are added as
            // options.
            if (isFirstSequence)
            {
                body = body + "        m_chooser.setDefaultOption(\"" + g.getName() + "\", " + g.getName() + "());\n";
                isFirstSequence = false;
            }else
            {
                body = body + "        m_chooser.addOption(\"" + g.getName() + "\", " + g.getName() + "());\n";
            }
        }


        body = body + "        SmartDashboard.putData(m_chooser);\n" +
            "    }\n\n";

        body = body + "    public static Command getAutonomousCommand() {\n" +
            "        return m_chooser.getSelected();\n" +
            "    }\n\n";

        body = body + "    public static Pose2d getPose(double x, double y, double rot){\n" + 
            "            return new Pose2d(x, y, new Rotation2d(Math.toRadians(rot)));\n" +
            "        }\n\n";

        // For "S Auto", "T 1 1 90", "C Foo()", "T 3 1 90" this emits position1 and position2,
        // resetOdo from position1, command0 = new Foo(), and driveToPosition2 to position2 with
        // false. The group lists resetOdo, command0 and driveToPosition2.
        foreach (GenerateSequenceModule g in sequenceModules)
        {

            body = body + "    public static Command " + g.getName() + "(){\n" +
            "        DrivetrainSubsystem m_drivetrainSubsystem = DrivetrainSubsystem.getInstance();\n\n";

            int positionCount = 1;
            // Each move becomes positionN from 1; position1 is used for the odometry reset, which
            // does nothing in a routine without moves.
            foreach (GenerationModule gM in g.positionList)
            {
                // Each T value is "x, y, rot", so this yields, for example, getPose(1, 1, 90).
                body = body + string.Format("        Pose2d position{0} = getPose({1});\n", positionCount, gM.getValue());
                positionCount++;
            }

            if (g.positionList.Count == 0)
            {
                body = body + "\n        Command resetOdo = new InstantCommand();\n\n";
            }
            else
            {
                body = body + "\n        Command resetOdo = new InstantCommand(()->m_drivetrainSubsystem.resetOdometryFromPosition(position1), m_drivetrainSubsystem);\n\n";
            }

            // The first T in a routine is the start pose used by resetOdo, so it declares no drive
            // command. Drives are numbered from 2 to match positionN.
            bool isFirstMove = true;
            int commandCount = 0;
            int trajectoryCount = 2;
            foreach (GenerationModule gM in g.generatedList)
            {
                if (gM.getType() == "C")
                {
                    // C entries become command0, command1 and so on, with the stored text placed
                    // after "new".
                    body = body + "        Command " + gM.getName() + commandCount + " = new " + gM.getValue() + ";\n";
                    commandCount++;
                } else if (gM.getType() == "T")
                {
                    if (isFirstMove) {
                        isFirstMove = false;
                        continue;
                    }

                    body = body + string.Format("        Command {0} = new TrajectoryDriveCommand(position{1}, List.of(), ", gM.getName() + trajectoryCount, trajectoryCount);

                    // The last argument alternates by drive number: 2 → false, 3 → true, 4 →
                    // false.
                    if(trajectoryCount%2 == 0)
                    {
                        body += "false);\n";
                    }else
                    {
                        body += "true);\n";
                    }
                    
                    trajectoryCount++;
                }
            }

            body = body + "\n\n        return new SequentialCommandGroup(\n" +
            "            resetOdo,\n";

            // The second pass resets the same counters, so the names listed in the group match the
            // declarations above.
            isFirstMove = true;
            commandCount = 0;
            trajectoryCount = 2;
            foreach (GenerationModule gM in g.generatedList)
            {
                if (gM.getType() == "C")
                {
                    body = body + "            " + gM.getName() + commandCount + ",\n";
                    commandCount++;
                }else if(gM.getType() == "T")
                {
                    if (isFirstMove)
                    {
                        isFirstMove = false;
                        continue;
                    }
                    body = body + "            " + gM.getName() + trajectoryCount + ",\n";
                    trajectoryCount++;
                }
                
            }

            // Removes the ",\n" after the last item. resetOdo is always listed, so there is always
            // one to remove.
            body = body.Substring(0, body.Length - 2);
            body = body + "\n            );" +
                "\n    }\n\n";
        }

        body = body + "}";

        return header + imports + body;
    }
}

/// <summary>
/// One generated routine: every entry in order in generatedList, with the T entries also in
/// positionList for numbering positions.
/// </summary>
class GenerateSequenceModule
{
  private string sequenceName;
  public List<GenerationModule> generatedList = new List<GenerationModule>();
  public List<GenerationModule> positionList = new List<GenerationModule>();

    public GenerateSequenceModule(string sequenceName)
    {
        this.sequenceName = sequenceName;
    }

    public void Add(GenerationModule g)
    {
        generatedList.Add(g);
        if(g.getType() == "T")
        {
            positionList.Add(g);
        }
    }

    public string getName()
    {
        return sequenceName;
    }
}

/// <summary>
/// One generated step: a type tag (T or C), a name prefix, and its argument or constructor text.
/// </summary>
class GenerationModule
{
    private string type;
    private string name;
    private string value;

    public GenerationModule(string type, string name, string value)
    {
        this.type = type;
        this.name = name;
        this.value = value;
    }

    public void setType(string s)
    {
        type = s;
    }
    public void setName(string s)
    {
        name= s;
    }
    public void setValue(string s)
    {
        value = s;
    }

    public string getType()
    {
        return type;
    }

    public string getName()
    {
        return name;
    }

    public string getValue()
    {
        return value;
    }
}


/// <summary>
/// Singly linked list of Vector3 values; processSequence appends marker poses and reads them back
/// by index.
/// </summary>
public class LinkedVectorList
{
    private ListNode front = null;

    public LinkedVectorList()
    {
        front = null;
    }
    /// <summary>
    /// Appends by walking to the tail.
    /// </summary>
    public void add(Vector3 value)
    {
        if (front == null)
        {
            front = new ListNode(value);
            return;
        }
        ListNode cur = front;
        while (cur.next != null)
        {
            cur = cur.next;

        }
        cur.next = new ListNode(value);
    }

    /// <summary>
    /// A negative index is ignored and 0 prepends. An index past the end inserts at the tail,
    /// because cur stops advancing there.
    /// </summary>
    public void add(int index, Vector3 value)
    {
        if (index < 0) { return; }
        if (index == 0)
        {
            front = new ListNode(value, front);
            return;
        }
        ListNode cur = front;
        for (int i = 0; i < index - 1; i++)
        {
            if (cur.next != null) { cur = cur.next; } //If there already is a first node
        }
        cur.next = new ListNode(value, cur.next);
    }

    /// <summary>
    /// An index past the end returns Vector3.zero.
    /// </summary>
    public Vector3 get(int index)
    {
        ListNode cur = front;
        for (int i = 0; i < index; i++)
        {
            if (cur.next == null) { return Vector3.zero; } //If outside the list
            else { cur = cur.next; }
        }
        return cur.data;
    }

    public int indexOf(Vector3 value)
    {
        ListNode cur = front;
        int position = 0;
        // Unity's Vector3 comparison is approximate, so nearly equal vectors count as a match.
        while (cur.data != value) // keeps setting the current node to the next until it reaches the node with the value given
        {
            if (cur.next == null) { return -1; } //when the value isn't in the list
            else
            {
                cur = cur.next;
                position++;
            }
        }
        return position;
    }

    public void remove(int index)
    {
        // Removing index 0 moves front to the second node.
        if (index == 0) { front = front.next; return; } //Special case for removing the first position
        ListNode cur = front;
        for (int i = 0; i < index - 1; i++)
        {
            if (cur.next != null) { cur = cur.next; } //When there is a "first" node
        }
        cur.next = cur.next.next; //Skips the node we decided to "remove"
    }

    /// <summary>
    /// Counts by walking the whole list on each call.
    /// </summary>
    public int size()
    {
        ListNode cur = front;
        if(front == null)
        {
            return 0;
        }
        int length = 1;
        while (cur.next != null)
        {
            cur = cur.next;
            length++;
        }
        return length;
    }
    public string toString() //formatting the list to word
    {
        ListNode cur = front;
        // Each value is followed by a space, including the last.
        string s = cur.data + " ";
        while (cur.next != null)
        {
            cur = cur.next;
            s = s + cur.data + " ";
        }
        return s;
    }
}

/// <summary>
/// Node of LinkedVectorList: one Vector3 and the link to the following node.
/// </summary>
class ListNode //this is a node :) {yay}
{
    public Vector3 data;
    public ListNode next;

    public ListNode(Vector3 data)
    {
        this.data = data;
        next = null;
    }
    public ListNode(Vector3 data, ListNode next)
    {
        this.data = data;
        this.next = next;
    }
}
