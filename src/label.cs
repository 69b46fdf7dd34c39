/*
 * Keeps a label facing the camera while the car is within 50 units, and removes bonus labels that
 * were already collected.
 */
using UnityEngine;

public class label : MonoBehaviour {
GameObject cam;
		float d;
		bool isClose;
		public int id;
	void Start () {
		if (this.gameObject.tag == "bonus") {
			int isCollected =  PlayerPrefs.GetInt ("bonus"+id,0);
			if (isCollected ==1) {
				// Destroy is deferred to the end of the frame, so the text below is still set.
				Destroy (this.gameObject);
			}
			this.transform.FindChild ("bonusMoney").GetComponent<TextMesh> ().text = "+$"+this.gameObject.name;

		}
		cam = Camera.main.gameObject;
		InvokeRepeating ("checkDistance", 0.3f, 0.5f);

	}

	void LateUpdate ()
	{
		if(Values.car&&isClose&& cam)
		{
			transform.LookAt(cam.transform);
		}

	}

		public void checkDistance()
		{
				if(Values.car)
				{
			d =Vector3.Distance(Values.car.transform.position,transform.position);
					// At exactly 50 the label still counts as close.
					if(d>50f)
					{
						isClose = false;
					
					}
					else
					{
						isClose = true;
					}
				}
		}

}
