using UnityEngine;

public class rotatingWheel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
			// Spins 400 degrees per second about local X, independent of frame rate.
			transform.Rotate(Vector3.right * Time.deltaTime * 400);
	}
}
