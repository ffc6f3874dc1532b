/*
 * Pans and zooms the main orthographic camera over the field image. A left press that lands
 * neither on UI nor on a robot starts a pan, and dragging then keeps the grabbed world point under
 * the cursor, clamped to the image's extents. isMouseOverRobot is the hover count that RobotConfig
 * and RotateParent raise and lower, and panning starts only when it is zero. Scrolling zooms
 * between zoomMin and zoomMax, and Space resets the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ImageMovement : MonoBehaviour
{
    private Vector3 startPosition;

    private float zoomMin = 0.5f;
    private float zoomMax = 12;
    /// <summary>
    /// True while no pan is in progress; only a press that qualifies for panning clears it, so
    /// drags that begin on UI or a robot never move the camera.
    /// </summary>
    private bool isStartOnUI = true;

    public SpriteRenderer fieldImage;

    public int isMouseOverRobot;
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && isMouseOverRobot == 0)
        {
            startPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition); //initial mouse pos
            isStartOnUI = false;
        } else if(Input.GetMouseButtonUp(0))
        {
            isStartOnUI = true;
        }
        else if(Input.GetMouseButton(0) && !isStartOnUI)
        {
            // Moving the camera also shifts the cursor's world point, so the next frame's offset
            // is zero if the mouse stayed still; the grabbed point stays under the cursor.
            Vector3 dragOffset = startPosition - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 cameraPosition = Camera.main.transform.position + dragOffset;
            // Keeps the camera centre within plus or minus the image extents; with extents.x of
            // 12, x stays in [-12, 12].
            cameraPosition.x = Mathf.Clamp(cameraPosition.x, (fieldImage.bounds.extents.x * -1) + 0, fieldImage.bounds.extents.x + 0);
            cameraPosition.y = Mathf.Clamp(cameraPosition.y, (fieldImage.bounds.extents.y * -1) + 0, fieldImage.bounds.extents.y + 0);
            Camera.main.transform.position = cameraPosition;
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0 && !EventSystem.current.IsPointerOverGameObject())
        {
            // Scrolling up gives a positive axis and shrinks the size, which zooms in; an axis
            // value of 0.1 lowers the size by 0.14 before the clamp.
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - Input.GetAxis("Mouse ScrollWheel") * 1.4f, zoomMin, zoomMax);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Camera.main.transform.position = new Vector3(0, 0, -10);
            Camera.main.orthographicSize = 7;
        }
    }
}
