/*
 * A sequence entry for one drive target, holding field x, y and rot that are mirrored in three
 * input fields. onChange reads the fields into the values, setPosition writes the values back out,
 * and SequenceManager reads getPose for T lines. selectTrajectoryPosition turns on the select mode
 * stored on SequenceManager; in that mode, clicking a robot calls setPositionFromPose on this
 * entry. Each entry's Update ends the mode at the next left press.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TrajectoryModule : Module
{
    public float x;
    public float y;
    public float rot;

    public TMP_InputField xInput;
    public TMP_InputField yInput;
    public TMP_InputField rotInput;

    public override void configure(float x, float y, float rot)
    {
        this.x = x;
        this.y = y;
        this.rot = rot;
        setPosition();
    }

    public Vector3 getPose()
    {
        return new Vector3(x, y, rot);
    }

    void Update()
    {
        // Every trajectory entry runs this check, so any left press ends select mode, whether or
        // not it lands on a robot.
        if (Camera.main.GetComponent<SequenceManager>().isOnSelect == true && Input.GetMouseButtonDown(0))
        {
            Camera.main.GetComponent<SequenceManager>().isOnSelect = false;
        }
    }

    public void selectTrajectoryPosition()
    {
        Camera.main.GetComponent<SequenceManager>().isOnSelect = true;
        Camera.main.GetComponent<SequenceManager>().tm = this;
        return;
    }

    public void onChange()
    {
        // Text that is not a number yet, such as an empty field or a lone minus sign, keeps that
        // value as it was.
        x = float.TryParse(xInput.text, out float newX) ? newX : x;
        y = float.TryParse(yInput.text, out float newY) ? newY : y;
        rot = float.TryParse(rotInput.text, out float newRot) ? newRot : rot;
    }

    public void setPositionFromPose(Vector3 pose)
    {
        x = pose.x;
        y = pose.y;
        rot = pose.z;
        setPosition();
    }

    public void setPosition()
    {
        // Written in the current culture, which is the culture float.TryParse in onChange reads.
        xInput.text = x.ToString();
        yInput.text = y.ToString();
        rotInput.text = rot.ToString();
    }
}
