/*
 * Fades brake-light materials in and out with braking and switches a spawned headlight. initilize
 * spawns the headlight from Resources in front of the car's collider and resets the emission
 * intensity. FixedUpdate then ramps the intensity and tint alpha toward the braking state. For
 * online cars it reads the brake flag from network position state, and otherwise from the car
 * controller.
 */
using UnityEngine;

public class BrakeLights : MonoBehaviour {
	
	[HideInInspector]
	public CarController carController;
	public Material brakeLights;
	public Material brakeLights2;
	float startValue;
	float intensityValue;
	
	public Material CarMaterial;
	public Material WheelMaterial;
	
	public GameObject body;
	public GameObject HeadLight;
	public Light HLight;
	
	public GameObject tachoMeterNeedleOnBoard;
	public GameObject speedoMeterNeedleOnBoard;
	
	MultiPlayerPosControl mppc;
	MobileCarController mb;
	
	Color cl;
	public GameObject initialInterier;
	
	void Awake(){
		
		carController = transform.GetComponent<CarController>();
		mb = transform.GetComponent<MobileCarController> ();
		mppc = GetComponent<MultiPlayerPosControl> ();
		initilize ();
	}
	
	public void initilize(){
		if(brakeLights){
			
			Collider c=transform.FindChild("Collider").gameObject.GetComponent<MeshCollider>();
			
			// Half the collider's Z length plus 0.1 puts the headlight just past the front of the
			// collider on the local Z axis.
			float distToWheel = c.bounds.size.z; // Get the Collider size on Z axis
			
			HeadLight = Instantiate(Resources.Load("HeadLight", typeof(GameObject)),new Vector3(0,0,distToWheel/2), Quaternion.Euler(Vector3.zero)) as GameObject;
			
			HeadLight.transform.parent=gameObject.transform;
			
			Vector3 p= new Vector3(0,0,distToWheel/2+0.1f);
			
			HeadLight.transform.localPosition= p;
			HeadLight.transform.localEulerAngles= Vector3.zero;
			
			HLight=HeadLight.GetComponent<Light>();
			
			// Zeroing first makes startValue 0, so intensity ramps between 0 and 1.
			brakeLights.SetFloat("_Intensity",0);
			
			startValue = brakeLights.GetFloat("_Intensity");
			
			if(brakeLights2){
				
				cl = brakeLights2.GetColor("_TintColor");
				
			}
			
			
		}
	}
	
	
	
	void FixedUpdate(){
		if (brakeLights && brakeLights2) {
			
			
			bool braking=false;
			
			if(mb)
			{
				if(mb.onLineCar){
					braking=mppc.isBraking;
				}else{
					braking=carController.brakeKey;
				}
			}else{
				braking=carController.brakeKey;
			}
			
			if (braking) {
				
				
				
				
				if(intensityValue < startValue+1){
					
					// Rises by 1 per 0.1 s; with a 0.02 s step that is 0.2 per step, reaching full
					// brightness after five steps.
					intensityValue +=Time.deltaTime / 0.1f;
					
					brakeLights.SetFloat("_Intensity",intensityValue);
					
					
					cl.a=intensityValue;
					// Tint alpha follows intensity but stops at 0.5.
					cl.a=Mathf.Clamp(cl.a,0,0.5f);
					brakeLights2.SetColor("_TintColor", cl);
					
				}
				
			}
			else {
				
				if (intensityValue > startValue) {
					
					intensityValue -=Time.deltaTime / 0.1f;
					
					brakeLights.SetFloat("_Intensity", intensityValue);
					
					
					cl.a=intensityValue;
					cl.a=Mathf.Clamp(cl.a,0,0.5f);
					brakeLights2.SetColor("_TintColor", cl);
					
				}
			}
		}
		
		
		// Looked up again whenever missing, so a mobile controller added after Awake is still
		// picked up.
		if(!mb){
			mb = gameObject.GetComponent<MobileCarController>();
		}
		if(mb){
			// The headlight is on only while HornOrHeadLights equals 2.
			if(mb.HornOrHeadLights == 2)
			{
				if(!HLight.enabled){
					HLight.enabled=true;
				}
			}
			else if(HLight.enabled)
			{
				HLight.enabled=false;
				
			}
		}
	}
}
