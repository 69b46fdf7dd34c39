/*
 * Each frame keeps this object 8.246965 units above its parent, facing straight down, with its up
 * following the parent's forward.
 */
using UnityEngine;

public class BlobShadowController : MonoBehaviour
{
	
	Transform mTranform;
	
	void Start ()
	{
		mTranform = transform;
	}
	
	void Update() 
	{
		mTranform.position = mTranform.parent.position + Vector3.up * 8.246965f;
		mTranform.rotation = Quaternion.LookRotation (-Vector3.up, mTranform.parent.forward);
	}
}
