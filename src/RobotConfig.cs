/*
 * A draggable robot marker that converts between world coordinates and the field pose (x, y,
 * heading) stored in the plan's P lines. SequenceManager places markers with configure and reads
 * them with getFieldPose. Dragging the body moves a marker, and a RotateParent child turns it;
 * either way displayPose shows the pose. Releasing a marker inside a fixed rectangle deletes it.
 * The hover handlers keep ImageMovement.isMouseOverRobot counted so that grabbing a marker does
 * not pan the camera.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class RobotConfig : MonoBehaviour
{
    Vector3 startPosition;

    public SpriteRenderer sprite;

    /// <summary>
    /// World bounds, laid out as {minX, maxX} and {minY, maxY}. worldWidth = 11.79 + 11.79 = 23.58,
    /// so lengths on both axes scale by width/worldWidth = 16.46/23.58, about 0.698.
    /// </summary>
    private static float[,] positions = new float[,] { { -11.79f, 11.79f }, { -5.87f, 5.885f } };
    private static float minX = positions[0, 0];
    private static float maxX = positions[0, 1];
    private static float minY = positions[1, 0];
    private static float maxY = positions[1, 1];
    private static float width = 16.46f;
    private static float height = 8.23f;
    private static float worldWidth = Mathf.Abs(minX) + maxX;
    private static float worldHeight = Mathf.Abs(minY) + maxY;

    private float robotWidthInMeters = 0.8255f;
    private float robotLengthInMeters = 0.8255f;

    //in-game size = 0.64
    private bool isOnUI = true;

    public void configure(Vector3 fieldPose)
    {
        Vector3 worldPose = fieldPositionToWorldPosition(fieldPose);
        // Keeps the marker's own z, because worldPose.z carries the heading in degrees, not depth.
        transform.position = new Vector3(worldPose.x, worldPose.y, transform.position.z);
        transform.rotation = Quaternion.Euler(0,0,worldPose.z);
    }

    public Vector3 getFieldPose()
    {
        return worldPositionToFieldPosition(new Vector3
            (
            transform.position.x,
            transform.position.y,
            transform.rotation.eulerAngles.z)
            );
    }



    void Start()
    {
        setRobotScale();
    }

    void setRobotScale(){
        // With these fields, 0.8255 becomes round(0.8255 × 23.58/16.46 × 1000)/1000 = 1.183 world
        // units, and dividing by the 0.64 size gives a scale of about 1.85.
        float scaleX = fieldLengthToWorldLength(robotWidthInMeters)/0.64f;
        float scaleY = fieldLengthToWorldLength(robotLengthInMeters)/0.64f;
        transform.localScale = new Vector3(scaleX, scaleY, 1);
    }

    void Update()
    {
        // In select mode markers turn blue, and the deletion check below is skipped.
        if (Camera.main.GetComponent<SequenceManager>().isOnSelect == true)
        {
            sprite.color = Color.blue;
            return;
        }
        // Inside this rectangle the marker turns red and is deleted once the left button is no
        // longer held.
        if(transform.position.x > -2.5 && transform.position.x < 2.5 && transform.position.y < -6.357 && transform.position.y > -7.640)
        {
            sprite.color = Color.red;
            if (!Input.GetKey(KeyCode.Mouse0))
            {
                // Balances the increment from OnMouseEnter before the marker goes away.
                Camera.main.GetComponent<ImageMovement>().isMouseOverRobot--;
                Destroy(gameObject);
            }
        } else
        {
            // After leaving the rectangle, red reverts to the hover green, and the blue left over
            // from select mode reverts to white.
            if(sprite.color == Color.red)
            {
                sprite.color = new Color(0, 0.75f, 0, 0.8f);
            }else if(sprite.color == Color.blue)
            {
                sprite.color = Color.white;
            }
        }
    }



    public static Vector3 worldPositionToFieldPosition(Vector3 pose)
    {
        // Moves the origin from the world centre to the minimum corner and scales; world (0, 0)
        // with rotation 0 gives field (8.23, 4.108, 90).
        return new Vector3(worldLengthToFieldLength(pose.x + maxX), worldLengthToFieldLength(pose.y + maxY), worldDegreesToPoseDegrees(pose.z));
    }

    /// <summary>
    /// Maps eulerAngles.z in [0, 360) onto (-180, 180]: 0 → 90, 90 → 180, 91 → -179, 270 → 0.
    /// </summary>
    public static float worldDegreesToPoseDegrees(float deg)
    {
        float rotation;
        if (deg <= 90)
        {
            rotation = deg + 90;
        } else
        {
            rotation = deg - 270;
        }

        return rotation;
    }

    public static float worldLengthToFieldLength(float length)
    {
        // Rounded to three decimals, so a round trip through fieldLengthToWorldLength can differ
        // by about 0.001.
        return Mathf.Round(length * (width/worldWidth) * 1000)/1000;
    }

    public static Vector3 fieldPositionToWorldPosition(Vector3 pose)
    {
        // Inverse of worldPositionToFieldPosition: field (8.23, 4.108) scales to (11.79, 5.885)
        // and shifts back to world (0, 0).
        return new Vector3(fieldLengthToWorldLength(pose.x) - maxX, fieldLengthToWorldLength(pose.y) - maxY, poseDegreesToWorldDegrees(pose.z));
    }

    public static float poseDegreesToWorldDegrees(float deg)
    {
        float rotation;
        // Inverse of worldDegreesToPoseDegrees for (-180, 180]: 180 → 90, 0 → 270, -90 → 180. Both
        // 180 and -180 map to 90.
        if (deg <= 180 && deg >= 90)
        {
            rotation = deg - 90;
        }
        else
        {
            rotation = deg + 270;
        }

        return rotation;
    }

    public static float fieldLengthToWorldLength(float length)
    {
        return Mathf.Round(length * (worldWidth/width) * 1000) / 1000;
    }


    void OnMouseEnter()
    {
        sprite.color = new Color(0, 0.75f, 0, 0.8f);
        Camera.main.GetComponent<ImageMovement>().isMouseOverRobot++;
    }

    void OnMouseExit()
    {
        sprite.color = Color.white;
        Camera.main.GetComponent<ImageMovement>().isMouseOverRobot--;
    }

    void OnMouseDown()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            if(Camera.main.GetComponent<SequenceManager>().isOnSelect == true)
            {
                Camera.main.GetComponent<SequenceManager>().tm.setPositionFromPose(worldPositionToFieldPosition(new Vector3(
                    transform.position.x,
                    transform.position.y,
                    transform.rotation.eulerAngles.z)));
                return;
            }
            // Offset from the cursor to the marker centre, so a drag keeps the grab point under
            // the cursor instead of snapping the centre to it.
            startPosition = ((Camera.main.ScreenToWorldPoint(Input.mousePosition) * -1) + this.transform.position); //initial mouse pos
            isOnUI = false;
        }
    }

    void OnMouseUp()
    {
        isOnUI = true;
    }

    void OnMouseDrag()
    {
        if (!isOnUI)
        {
            Vector2 cursor = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            // Keeps z so the marker's depth is unchanged.
            transform.position = new Vector3(cursor.x + startPosition.x, cursor.y + startPosition.y, transform.position.z);
            displayPose();
        }
    }

    public void displayPose()
    {
        Vector3 pose = worldPositionToFieldPosition(new Vector3(transform.position.x, transform.position.y, transform.rotation.eulerAngles.z));
        // Writes the same two-decimal "(x, y, heading)" text to the label found by name on each
        // call and to the system clipboard.
        GameObject.Find("RobotPositionText").GetComponent<TextMeshProUGUI>().text = "(" + pose.x.ToString("F2") + ", " + pose.y.ToString("F2") + ", " + pose.z.ToString("F2") + ")";
        GUIUtility.systemCopyBuffer = "(" + pose.x.ToString("F2") + ", " + pose.y.ToString("F2") + ", " + pose.z.ToString("F2") + ")";
    }
}
