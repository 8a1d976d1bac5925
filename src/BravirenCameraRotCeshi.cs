/*
 * Rotates the object each frame from the input axes: Horizontal yaws it about its own up axis,
 * Vertical pitches it about its current right axis, one degree per full axis unit.
 */
using UnityEngine;

public class BravirenCameraRotCeshi : MonoBehaviour
{
    private bool _gyinfo;
    private Gyroscope go;
    private Vector3 offsetAngle;
    private Vector3 perfectAngle;
    private float timer = 0;

    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");
        if (h != 0)
            transform.Rotate(Vector3.up, h, Space.Self);
        if (v != 0)
            transform.Rotate(transform.right, -v, Space.World);

    }
}
