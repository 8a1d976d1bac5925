using UnityEngine;

public class Galaxy_Rotation_01 : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Turns at 10 degrees per second around -Y, independent of frame rate.
        transform.Rotate(Vector3.up*Time.deltaTime*10*-1); 
    }
}
