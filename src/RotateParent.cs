/*
 * A handle on a robot marker that turns its parent to face the cursor while dragged, then shows
 * the new pose through the parent's RobotConfig. It adds to and subtracts from the same hover
 * count on ImageMovement as RobotConfig, so grabbing the handle does not pan the camera.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class RotateParent : MonoBehaviour
{
    Vector3 startPosition;
    public CircleCollider2D collider;
    public SpriteRenderer sprite;
    private bool isOnUI = true;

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
            isOnUI = false;
            // Offset from the cursor to the handle's centre at the press, so the handle does not
            // jump when the drag starts.
            startPosition = ((Camera.main.ScreenToWorldPoint(Input.mousePosition) * -1) + collider.bounds.center); //initial mouse pos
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
            Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // v is where the handle centre would now sit relative to the parent, following the
            // cursor.
            v += startPosition - transform.parent.position;
            float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;

            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Subtracting 90 gives rotation 0 when the handle is straight above the parent.
                // Holding Shift snaps to the nearest 10 degrees: an angle of 137 becomes 47 and
                // then 50.
                transform.parent.rotation = Quaternion.AngleAxis(Mathf.Round((angle - 90) / 10) * 10, Vector3.forward);
            } else
            {
                transform.parent.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
            }
            transform.parent.GetComponent<RobotConfig>().displayPose();
        }
    }

   
}
