/*
 * Drives an on-screen camera joystick from touches while a car exists and menuIndex is -1, 10 or
 * 15, and hides the field-of-view panel otherwise. Update follows one finger by fingerId, keeps
 * the knob within 0.03 viewport units of its rest spot, writes the knob's local offset to
 * Values.JoyStickX and JoyStickY, and calls ChangeCamWithJoyStick each frame to turn or raise the
 * camera. When released the knob eases back and both textures take the released alpha. The scroll
 * bar maps field of view 30 to 100 onto 0 to 1.
 */
using UnityEngine;

public class JoystickControl : MonoBehaviour
{
	public GUITexture joy; 
	
	/// <summary>
	/// Whether a finger holds the knob and which fingerId, so the same finger keeps control after
	/// sliding off the texture.
	/// </summary>
	public bool isTouchin2;
	public int i_shif2;
	
	/// <summary>
	/// Rest spot taken from JoiTranInitial; distances and the spring-back are measured from it.
	/// </summary>
	public Vector3 joyPos;
	/// <summary>
	/// SmoothDamp velocity carried between frames.
	/// </summary>
	private Vector3 v3;
	
	private float move2_x;
	private float move2_y;
	
	
	public GameObject fieldOfView;
	public UIScrollBar FieldScrollBar;
	
	public Transform JoiTranInitial;
	
	private GUITexture parentTexure;
	
	private CarCameras cc;
	private Camera cam;
	
	private void Start()
	{
		joyPos = JoiTranInitial.position;
		parentTexure = GetComponent<GUITexture>();
		
		cc = Camera.main.GetComponent<CarCameras>();
		cam = Camera.main.GetComponent<Camera>();
	}
	
	private void Update() 
	{	
		//before getting anything we must check that the car exists
		if(Values.car)
		{
			//first part, check the options, wheter or not we should show the joysticks
			if(Values.menuIndex == -1 || Values.menuIndex == 15 || Values.menuIndex == 10)
			{
				
				//if its off make it on
				if(!fieldOfView.activeSelf)
				{
					// A field of view of 65 gives 0.5.
					FieldScrollBar.value = (cam.fieldOfView - 30f) / 70f;
					
					fieldOfView.SetActive(true);
				}
				
				int i = Input.touchCount; 
				 
				 for(int ix = 0; ix < i; ix++) 
				 { 
					Touch touch = Input.GetTouch(ix); 
					
				 	if((touch.phase != TouchPhase.Ended && joy != null && joy.HitTest(touch.position)) || (isTouchin2 && touch.fingerId == i_shif2)) 
				 	  { 
						// Normalized to 0..1 like GUITexture positions, so distances compare with
						// joyPos.
						move2_x = touch.position.x/Screen.width; 
						move2_y = touch.position.y/Screen.height; 
						
						Vector3 joyPOs = new Vector3(move2_x,move2_y,0); 
						isTouchin2 = true;
						
						Values.isCamChangingWithJoy = true;
						i_shif2 = touch.fingerId;
						
						float Distance = Vector3.Distance(joyPOs,joyPos); 
						if(Distance < 0.03f)    
						{ 
							joy.transform.position = new Vector3(move2_x,move2_y,0); 
							
							Values.JoyStickX = joy.transform.localPosition.x;
							Values.JoyStickY = joy.transform.localPosition.y;
						} 
						else 
						{ 
							// Past the radius the knob sits on the 0.03 circle toward the finger:
							// a finger 0.06 to the right gives atan2(0.06, 0) = 90°, so x = 0.03
							// and y = 0.
							Distance = Mathf.Clamp(Distance,0,0.03f); 
							
							Vector3 localPos = JoiTranInitial.transform.InverseTransformPoint(joyPOs); 
							float angle = Mathf.Atan2(localPos.x, localPos.y); 
							float x = Distance * Mathf.Sin(angle); 
							float y = Distance * Mathf.Cos(angle); 
							
							joy.transform.position = new Vector3(x+joyPos.x,y+joyPos.y,0); 
							
							Values.JoyStickX = joy.transform.localPosition.x;
							Values.JoyStickY = joy.transform.localPosition.y;
						} 
						
						ChangeCamWithJoyStick();
					} 
				 	 
					// Releases when the held finger ends or no touches remain.
					if((touch.phase == TouchPhase.Ended && touch.fingerId == i_shif2) || i==0) 
					{ 
						isTouchin2 = false; 
						
						Values.isCamChangingWithJoy = false;
				 	} 
				 } 
				 if(!isTouchin2) 
				 { 
					  joy.transform.position = Vector3.SmoothDamp(joy.transform.position,joyPos,ref v3,0.03f);
				 }
				
				//incase we got it as "wrongTouch"
				if(i==0 && isTouchin2)
				{
					isTouchin2 = false; 
			 		Values.isCamChangingWithJoy = false;
				}
				
				
				if(Values.isCamChangingWithJoy)
				{
					// full alpha
					Color tempTexue = joy.color;
					tempTexue.a = Values.AlhaOnPressed;
					joy.color = tempTexue;
					
					tempTexue.a = Values.AlhaOnPressed;
					
					// A pressed alpha of zero hides the base too; otherwise the base keeps its
					// alpha.
					if(Values.AlhaOnPressed == 0)
					{
					//main base
						tempTexue = parentTexure.color;
						tempTexue.a = 0f;
						parentTexure.color = tempTexue;
					}
					
					if(!fieldOfView.activeSelf)
					{
						FieldScrollBar.value = (cam.fieldOfView - 30f) / 70f;
						
						fieldOfView.SetActive(true);
					}
				}
				else
				{
					// partial alpha
					Color tempTexue = joy.color;
					// Released knob sits 0.1 above AlphaOnRealesed, the base 0.1 below.
					tempTexue.a = Values.AlphaOnRealesed + 0.1f;
					joy.color = tempTexue;
					
					
					//main base
					tempTexue = parentTexure.color;
					tempTexue.a = Values.AlphaOnRealesed - 0.1f;
					parentTexure.color = tempTexue;
				}
			}
			else//turning it off
			{
				if(fieldOfView.activeSelf)
				{
					print("disabeled");
					fieldOfView.SetActive(false);
				}
			}
			
		}
	}
	
	public void ChangeCamWithJoyStick()
	{
		float D2 = 0;
		
		if(cc.driverView)
		{
			// Set only in driver view, so the height clamp below always uses 0.1 as its floor.
			D2 = 0.3f;
			
			//pitchAngle
			cc.pitchAngle -= Values.JoyStickY * 4f;
			
			//yawAngle
			cc.yawAngle += Values.JoyStickX *6f;
		}
		else
		{
			cc.height += Values.JoyStickY * 0.05f;
			// Height stays between 0.1 and 3.5.
			cc.height = Mathf.Clamp(cc.height, 0.1f - D2, 3.5f);
			
			cc.yawAngle += Values.JoyStickX * 6f;
		}
	}
	
	
	public void onFieldOfViewChanged()
	{
		// A scroll value of 0.5 gives 65.
		cam.fieldOfView = 30 + (FieldScrollBar.value * 70);
	}
}
