/*
 * Moves forward 0.1 units and rolls 1 degree about its forward axis every frame.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        this.transform.position += this.transform.forward * 0.1f;
        this.transform.Rotate(this.transform.forward, 1, Space.World);
    }
}
