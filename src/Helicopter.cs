/*
 * Moves a Rigidbody at constant speed from one Transform toward another while facing the target.
 * Touching a trigger tagged "helicopter" swaps the two endpoints and reverses the direction.
 */
using UnityEngine;

public class helicopter : MonoBehaviour {
	
	public Transform From1;
	public Transform to1;
	private Vector3 Dir1;
	public float speed;
	private Rigidbody rb;
	
	void Start () {
		Dir1 = -From1.position + to1.position;
		
		// Caps the length at 1, so speed is units per second; endpoints less than 1 unit apart
		// give slower motion.
		Dir1 = Vector3.ClampMagnitude(Dir1, 1);
        rb = GetComponent<Rigidbody> ();

		
	}


	
	// Update is called once per frame

    void Update()
    { 
		 rb.MovePosition(transform.position + Dir1 * Time.deltaTime * speed );
		transform.LookAt (to1);
	}
	
	void newDirection(){
		print ("heli new direction");
		Transform a = to1;
		to1 = From1;
		From1 = a;
		
		Dir1 = -From1.position + to1.position;
		
		Dir1 = Vector3.ClampMagnitude(Dir1, 1);
	}
	
	
	 void OnTriggerEnter(Collider other){
		
		if(other.tag == "helicopter" ){
			
			newDirection();
			
		}
		
	}
}
