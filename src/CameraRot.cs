/*
 * Turns this object from the device gyroscope, when one is supported, and from the Horizontal and
 * Vertical input axes every frame. Init must run first, because until it reads gyroscope support
 * only the axis input turns the object.
 */
using UnityEngine;

public class CameraRot : MonoBehaviour
{
    private bool _gyinfo;
    private Gyroscope gyro;
    private Vector3 offsetAngle;
    private Vector3 perfectAngle;

    private float timer;

    void Start()
    {

    }
    public void Init()
    {
        _gyinfo = SystemInfo.supportsGyroscope;
        gyro = Input.gyro;
        if (!gyro.enabled)
        {
            gyro.enabled = true;
        }
        perfectAngle = transform.localEulerAngles;
    }
    private void Update()
    {
        if (_gyinfo)
        {
            Quaternion quaternion = gyro.attitude;
            Vector3 angle = quaternion.eulerAngles;
            angle = new Vector3(-angle.x, -angle.y, angle.z);
            // With a gyroscope the rotation is overwritten here each frame, so the axis turns
            // below don't build up; without one they accumulate.
            transform.eulerAngles = angle;
            transform.Rotate(Vector3.right * 90, Space.World);
        }
        float mouseX = Input.GetAxis("Horizontal");

        float mouseY = Input.GetAxis("Vertical");
        if (mouseX != 0)
            transform.Rotate(Vector3.up, mouseX, Space.World);
        if (mouseY != 0)
            transform.Rotate(transform.right, -mouseY, Space.World);

    }
}
