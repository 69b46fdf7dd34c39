/*
 * On each physics step, hides this object's Renderer when it is at least DistanceFromCamera away
 * from CustomCamera, or from Camera.main if none is assigned, and shows it otherwise.
 */
using UnityEngine;

public class QT_DistanceDropout : MonoBehaviour {
	public Camera CustomCamera;
	public float DistanceFromCamera=25;
	void FixedUpdate () {
		if(CustomCamera)
		{
			// Uses >=, so an object exactly 25 units away is hidden.
			if (Vector3.Distance (CustomCamera.transform.position, transform.position) >= DistanceFromCamera) {
				gameObject.GetComponent<Renderer>().enabled=false;
			}
	 
			else {
				gameObject.GetComponent<Renderer>().enabled=true;	 
			}
		}
		else
		{
			if (Vector3.Distance (Camera.main.transform.position, transform.position) >= DistanceFromCamera) {
				gameObject.GetComponent<Renderer>().enabled=false;
			}
			 
			else {
				gameObject.GetComponent<Renderer>().enabled=true;	 
			}
		}

	}
}
