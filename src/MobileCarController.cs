/*
 * Turns touch, tilt and on-screen controls into the driving inputs returned by the GetInput
 * override, and in OnGUI draws and tracks the touch steering wheel, the manual gear shifter and
 * the analog slider. OnGUI and SteeringWheelControlling write shared fields such as
 * steeringWheelsteerAngle, analog_x_pos, gear_to_set and isTouching, which GetInput reads on its
 * next call to build steering and gear values. GetInput also hit-tests the button textures against
 * the current touches, switches their alpha between pressed and released, and then applies a small
 * state machine (state 1, 2 or 3) whose brake, clutch and automatic settings override the player's
 * input. Trigger contacts change that state and update race flags, messages, money and terrain
 * loading through the global Values and MainController.
 */
using UnityEngine;


public class MobileCarController : CarController {

	[System.Serializable]
	public class TouchButton
	{
		public GUITexture texture;
		public float alphaButtonDown = Values.AlhaOnPressed;
		public float alphaButtonReleased = Values.AlphaOnRealesed;
	}

	public TouchButton throttleButton;
	public TouchButton brakeButton;
	public TouchButton clutchButton;
	public TouchButton handbrakeButton;
	public TouchButton camera;
	public TouchButton starter;
	public TouchButton horn;
	public TouchButton headLight;
	public TouchButton pauseButton;
	public TouchButton repairButton;
	public TouchButton GearUp;
	public TouchButton GearDown;
	public TouchButton Left;
	public TouchButton Right;
	public TouchButton AutoManualShifting;
	
	public  Texture2D steeringWheelTexture;
	public  GameObject menu;
	public bool isComp = false;
	/// <summary>
	/// Wheel rotation in degrees, kept within ±steeringWheelMaximumSteerAngle by
	/// SteeringWheelControlling; a clockwise drag makes it negative, and GetInput negates it so
	/// that gives positive steerInput.
	/// </summary>
	public  float steeringWheelsteerAngle = 0;
	private bool steeringWheelIsTouching = false;
	private Rect steeringWheelTextureRect;
	private Vector2 steeringWheelWheelCenter;
	public float steeringWheelMaximumSteerAngle = 270;
	public float steeringWheelGuiScale = 256f;
	public float steeringWheelOldAngle;
	/// <summary>
	/// fingerId of the finger holding the wheel, so the wheel follows that finger even when others
	/// touch the screen; -1 until the first grab.
	/// </summary>
	private int touchId = -1;
	public Vector2 steeringWheelPivotPos = Vector2.zero;
	public float steeringWheelResetPosSpeed = 200;
	private Vector2 touchPos;
	public bool isManual;
	public Vector3 toFollow;
	public GUITexture texture_menu;
	private float rectX;
	private float rectY;
	public int carID = 0;
	private int touchCount;
	
	public GUITexture shifter;
	public GUITexture analog;
	public GUITexture trace;
	public bool isTouching = false;
	public int i_shift;
	public bool isTouchin2 = false;
	public int i_shif2;
	public float move_x;
	public float move_y;
	public bool is_clutch = false;
	public bool prev_clutch = false;
	public int gear_to_set;
	public bool updated_gear = false;
	public int i_for_clutch;
	public int maxGear = 6;
	public bool onstart = true;
	public int currentRow = 0;
	private bool clutch_released = false;
	/// <summary>
	/// Velocity refs that Mathf.SmoothDamp needs to keep between calls: v for the trace fade-out,
	/// v1 for its fade-in, v4 for button steering.
	/// </summary>
	public float v = 0;
	private float v1 = 0;
	private float v2 = 0;
	private float v3 = 0;
	private float v4 = 0;
	private bool b = false;
	private float analog_pos = 0.5f;
	private bool is_alpha1 = true;
	
	private bool clutch_pressed;
	public  bool  stop = false;
	public float angle;
	public GUITexture starter_texture;
	
	private MainController mainC;
	/// <summary>
	/// Drive mode applied at the end of GetInput: 1 holds the car with brake and handbrake, 2
	/// forces automatic and caps speed at 5, 3 uses the player's auto-shift setting; any other
	/// value adds no override.
	/// </summary>
	public int state = 0;
	private bool initilize =  true;
	public bool ready = false;
	public bool Enabled;
	public float offsetX;
	public float analog_x_pos;
	public bool onLineCar;
	public int HornOrHeadLights = 0;
	private MultiPlayerPosControl mppc;
	private bool gearUp = false;
	private bool gearDown = false;
	public int idForOnlineCarsArray;
	/// <summary>
	/// -1, 0 or 1 from the Left/Right buttons; reset to 0 at the start of every touch scan in
	/// GetInput.
	/// </summary>
	public float LeftRightInput = 0;
	private float steerInput2 = 0;
	/// <summary>
	/// Every out value first gets a neutral default, so a disabled controller gives no throttle,
	/// brake or steer and keeps the current gear, while an online car still takes steering and
	/// horn/light from MultiPlayerPosControl.
	/// </summary>
	protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear)
	{
		
		clutchInput = 0;
		startEngineInput = false;
		throttleInput = 0;
		brakeInput = 0;
		handbrakeInput = 0;
		targetGear = drivetrain.gear;
		steerInput = 0.0f;
		HornOrHeadLights = 0;
		if (onLineCar)
		{
			// The lookup is repeated on each call until a MultiPlayerPosControl is found; after
			// that the cached reference is used.
			if (!mppc)
			{
				mppc = this.GetComponent<MultiPlayerPosControl>();
			}
			if (mppc)
			{
				steerInput = mppc.steering;
				HornOrHeadLights = mppc.HornOrHeadLights;
			}
		}
		
		
		if (Enabled)
		{
			if (initilize)
			{
				mainC = Values.mainController;
				initilize = false;
			}
			// clutch_pressed is cleared only while the shifter is not held; a touch on the clutch
			// button below sets it again in the same call.
			if (!isTouching)
			{
				clutch_pressed = false;
			}
			throttleInput = 0;
			brakeInput = 0;
			handbrakeInput = 0;
			gearUp = false;
			gearDown = false;
			if (isComp)
			{
				// Steers toward toFollow by its bearing from the car's forward axis, with full
				// lock at 40 degrees or more. Example: a local target at (1, 0, 1) gives atan2(1,
				// 1) = 45 degrees, and 45/40 clamps to 1.
				Vector3 localTarget = transform.InverseTransformPoint(toFollow);
				angle = Mathf.Atan2 (localTarget.x, localTarget.z) * Mathf.Rad2Deg;
				steerInput = Mathf.Clamp (angle / 40, -1, 1);
			}
			else
			{
				
				// Values.steering picks the source: 0 the on-screen wheel, 1 device tilt, 2 the
				// analog slider, anything else the Left/Right buttons.
				if (Values.steering == 0)
				{
					// Example: a wheel angle of -45 with a sensitivity of 90 gives 45/90 = 0.5, a
					// half turn to the right.
					steerInput = Mathf.Clamp(-steeringWheelsteerAngle/Values.SWsensitivity, -1, 1);
				} else if (Values.steering == 1)
				{
					steerInput = Mathf.Clamp(Input.acceleration.x, -1, 1);
				}else if (Values.steering == 2)
				{
					// x times |x*x| is the cube of x with its sign kept, so small slider moves
					// steer gently: x = 0.1 gives 0.001 * 1000 = 1 before the division by
					// SWsensitivity.
					steerInput = Mathf.Clamp(analog_x_pos*Mathf.Abs(analog_x_pos*analog_x_pos)*1000/Values.SWsensitivity, -1, 1);
				}else
				{
					// Smoothing time grows with speed, for example 0.5 s at velo 20, so steering
					// responds slower when fast; with no button held, 0.1 s lets the wheels
					// recentre quickly. Steering is computed before this call's touch scan, so it
					// uses the LeftRightInput left by the previous call.
					float tSmooth = 0.3f + (drivetrain.velo/100);
					if (LeftRightInput == 0)
					{
						tSmooth = 0.1f;
					}
					steerInput2 = Mathf.SmoothDamp(steerInput2, LeftRightInput, ref v4, tSmooth);
					steerInput = steerInput2;
				}
				
			}
			
			
			// Touch buttons are read only when menuIndex is 10 or -1; otherwise the inputs keep
			// the zero defaults set above.
			if (Values.menuIndex == 10 || Values.menuIndex ==-1)
			{
				
				touchCount = Input.touchCount;
				// A later touch overwrites an earlier one, so if both Left and Right are held the
				// one scanned last wins.
				LeftRightInput = 0;
				for (int i = 0; i < touchCount; i++)
				{
					
					
					Touch touch = Input.GetTouch (i);
					
					
					// Held controls (throttle, brake, clutch, handbrake, horn, headlight) react to
					// any phase except Ended, while one-shot controls (camera, auto/manual, pause,
					// repair, gear up/down) react only to Began, so holding them does not repeat
					// the action. In state 2 throttle is limited to 0.3.
					if (touch.phase!=TouchPhase.Ended && throttleButton != null && throttleButton.texture != null && throttleButton.texture.HitTest(touch.position) && !Values.CarOnGarage)
					{
						if (state == 2)
						{
							throttleInput = 0.3f;
						}
						else
						{
							throttleInput = 1;
						}
						Color tempColor = throttleButton.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						throttleButton.texture.color = tempColor;
					}
					
					if (touch.phase!=TouchPhase.Ended && brakeButton != null && brakeButton.texture != null && brakeButton.texture.HitTest(touch.position))
					{
						brakeInput = 1;
						Color tempColor = brakeButton.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						brakeButton.texture.color = tempColor;
					}
					
					
					
					if (touch.phase!=TouchPhase.Ended && clutchButton != null && clutchButton.texture != null && clutchButton.texture.HitTest(touch.position))
					{	
						clutchInput = 1;
						clutch_pressed = true;
					}
					
					if (touch.phase!=TouchPhase.Ended && handbrakeButton != null && handbrakeButton.texture != null && handbrakeButton.texture.HitTest(touch.position))
					{
						handbrakeInput = 1;
						Color tempColor = handbrakeButton.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						handbrakeButton.texture.color = tempColor;
					}
					
					if (touch.phase == TouchPhase.Began && camera != null && camera.texture != null && camera.texture.HitTest(touch.position))
					{
						if(Values.menuIndex==-1 || Values.menuIndex == 10)
						{
							// Cycles cc.i through 0..5, wrapping at 6; with menuIndex -1 it wraps
							// at 5 instead, and with menuIndex 10 index 2 is skipped. Example: in
							// menu 10, pressing from camera 1 gives camera 3.
							CarCamerasController cc = Camera.main.GetComponent<CarCamerasController>();
							cc.i+=1;
							if (cc.i == 6)
							{
								cc.i = 0;
							}
							
							if (Values.menuIndex==-1 && cc.i == 5)
							{
								cc.i = 0;
							}
							
							if (Values.menuIndex==10 && cc.i == 2)
							{
								cc.i = 3;
							}
							cc.SetCamera (cc.i, Values.car.transform, false);
							Color tempColor = camera.texture.color;
							tempColor.a = Values.AlhaOnPressed;
							camera.texture.color = tempColor;
						}
					}
					
					if (touch.phase == TouchPhase.Began && AutoManualShifting != null && AutoManualShifting.texture != null && AutoManualShifting.texture.HitTest(touch.position) && !isManual)
					{
						if (Values.raceMode == -1 || Values.raceMode == 0)
						{
							Camera.main.GetComponent<SetCar>().AutoShiftingSetting(!Values.AutoShifting);
							Color tempColor = AutoManualShifting.texture.color;
							tempColor.a = Values.AlhaOnPressed;
							AutoManualShifting.texture.color = tempColor;
						}
					}
					
					if (touch.phase!=TouchPhase.Ended && horn != null && horn.texture != null && horn.texture.HitTest(touch.position))
					{
						// Horn gives 1 and headlight 2; when both are hit, whichever is written
						// last in the scan wins.
						HornOrHeadLights = 1;
						Color tempColor = horn.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						horn.texture.color = tempColor;
					}
					
					if (touch.phase!=TouchPhase.Ended && headLight != null && headLight.texture != null && headLight.texture.HitTest(touch.position))
					{
						HornOrHeadLights = 2;
						Color tempColor = headLight.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						headLight.texture.color = tempColor;
					}
					if (touch.phase == TouchPhase.Began && pauseButton != null && pauseButton.texture != null && pauseButton.texture.HitTest(touch.position))
					{
						// Pause is allowed in free mode (menuIndex -1), in menu 10 with raceMode
						// -2, or in menu 10 during a race that has not started.
						if ((Values.menuIndex==10 && Values.raceMode==-2) || Values.menuIndex==-1 || (Values.menuIndex==10 && Values.raceMode > 0 && !Values.RaceStarted))
						{
							mainC.Pause();
						}
					}
					
					if (touch.phase == TouchPhase.Began && repairButton != null && repairButton.texture != null && repairButton.texture.HitTest(touch.position))
					{
						Camera.main.GetComponent<SetCar>().toRoad();
					}
					
					// Only a flag is set here; the gear itself changes after the scan. The shifter
					// maps neutral to 1, its six slots to 2..7 and reverse to 0, so with maxGear 6
					// the test lets the gear step up while it is 6 or below, making 7 the top
					// gear.
					if (touch.phase == TouchPhase.Began && GearUp != null && GearUp.texture != null && GearUp.texture.HitTest(touch.position) && !Values.AutoShifting)
					{
						if (drivetrain.gear < maxGear+1)
						{
							
							gearUp = true;
						}
						else
						{
							Values.StringMessage = "It is the last gear...";
							mainC.SetMessage(3,Color.green,40,true,100);
						}
						Color tempColor = GearUp.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						GearUp.texture.color = tempColor;
					}
					
					if (touch.phase == TouchPhase.Began && GearDown != null && GearDown.texture != null && GearDown.texture.HitTest(touch.position) && !Values.AutoShifting)
					{
						// In menu 10 a step down from gear 1 (neutral) into 0 (reverse) is
						// cancelled and a message is shown instead.
						if (drivetrain.gear > 0)
						{
							gearDown = true;
							
						}
						
						if (Values.menuIndex == 10 && Values.raceMode != 4 && drivetrain.gear == 1)
						{
							Values.StringMessage = "You do not need the reverse gear now...";
							gearDown = false;
							mainC.SetMessage(7,Color.green,40,true,100);
						}
						if (Values.menuIndex == 10 && drivetrain.gear == 1)
						{
							Values.StringMessage = "You do not need the reverse gear now...";
							gearDown = false;
							mainC.SetMessage(7,Color.green,40,true,100);
						}
						
						Color tempColor = GearDown.texture.color;
						tempColor.a = Values.AlhaOnPressed;
						GearDown.texture.color = tempColor;
					}
					
					// Outside row-following mode, holding Left or Right sets LeftRightInput. In
					// row-following mode, only a new tap moves currentRow, and only once the race
					// has started: Left adds one up to 4 and Right subtracts one down to 1, so a
					// Left tap at row 4 leaves it at 4.
					if (((touch.phase != TouchPhase.Ended) && !Values.isFollowOneRow) ||
					    ((touch.phase == TouchPhase.Began) && Values.isFollowOneRow) ||
					    ((touch.phase != TouchPhase.Ended) && !Values.isFollowOneRow))
					{
						if (Left != null && Left.texture != null && Left.texture.HitTest (touch.position))
						{
							
							if (!Values.isFollowOneRow)
							{
								LeftRightInput = -1;
							}
							else
							{
								if (Values.RaceStarted)
								{
									currentRow++;
									if (currentRow > 4){
										currentRow = 4;
									}
									Camera.main.GetComponent<SetCar>().RowToDrive(currentRow);
								}
							}
						}
					}
					
					if (((touch.phase != TouchPhase.Ended) && !Values.isFollowOneRow) ||
					    ((touch.phase == TouchPhase.Began) && Values.isFollowOneRow) ||
					    ((touch.phase != TouchPhase.Ended) && !Values.isFollowOneRow))
					{
						if (Right != null && Right.texture != null && Right.texture.HitTest (touch.position))
						{
							if (!Values.isFollowOneRow)
							{
								LeftRightInput = 1;
							}
							else
							{
								if (Values.RaceStarted)
								{
									currentRow--;
									if (currentRow < 1){
										currentRow = 1;
									}
									Camera.main.GetComponent<SetCar>().RowToDrive(currentRow);
								}
							}
						}
					}
					
				}
			}
			
			// Runs after the scan so that controls not touched in this call return to released
			// alpha.
			ResetAlpha();
			
			// In button mode (not isManual), gear changes by one only when exactly one of gearUp
			// and gearDown is set, and is written straight to drivetrain.gear. In shifter mode,
			// gear_to_set from OnGUI is used and set_gear applies it.
			targetGear = drivetrain.gear;
			if (!isManual)
			{
				if (gearUp && !gearDown)
				{
					targetGear = targetGear+1;
				}
				else if (gearDown && !gearUp)
				{
					targetGear = targetGear-1;
				}
			}
			
			if (isManual)
			{
				targetGear = gear_to_set;
			}
			else
			{
				drivetrain.gear = targetGear;
			}
			
			if (isManual)
			{
				set_gear(gear_to_set);
			}
			
			// These overrides come after the touch scan, so brake, clutch and handbrake forced
			// here win over anything the player pressed.
			if (state ==3)
			{
				drivetrain.automatic = Values.AutoShifting;
			}
			else if (state == 2)
			{
				drivetrain.automatic = true;
				// Rigidbody speed is capped at 5; if drivetrain.velo still reads above 5, brake
				// and clutch are forced on as well.
				GetComponent<Rigidbody>().velocity = Vector3.ClampMagnitude(GetComponent<Rigidbody>().velocity, 5);
				if (drivetrain.velo > 5)
				{
					brakeInput = 1;
					clutchInput = 1;
				}
			}
			else if (state == 1)
			{
				brakeInput = 1;
				handbrakeInput = 1;
				drivetrain.automatic = true;
				drivetrain.autoReverse = false;
				if (Values.start)
				{
					clutchInput = 1;
				}
				
			}
			
			// These state changes take effect on the next call; the menuIndex check runs last, so
			// in free mode state 3 wins even when the car is on the garage.
			if (Values.CarOnGarage)
			{
				state = 1;
			}
			
			if (Values.menuIndex ==-1)
			{
				state = 3;
			}

		}
	}
	
	/// <summary>
	/// throttleInput, brakeInput and handbrakeInput here are class members, not GetInput's out
	/// parameters of the same name. Horn, headlight, auto/manual and camera are set back to
	/// released alpha unconditionally, within the same GetInput call that set them to pressed.
	/// </summary>
	void ResetAlpha()
	{
		if (throttleButton != null && throttleButton.texture != null && throttleInput < Mathf.Epsilon)
		{
			Color tempColor = throttleButton.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			throttleButton.texture.color = tempColor;
		}
		if (horn != null && horn.texture != null)
		{
			Color tempColor = horn.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			horn.texture.color = tempColor;
		}
		if (headLight != null && headLight.texture != null)
		{
			Color tempColor = headLight.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			headLight.texture.color = tempColor;
		}
		if (brakeButton != null && brakeButton.texture != null && brakeInput < Mathf.Epsilon)
		{
			Color tempColor = brakeButton.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			brakeButton.texture.color = tempColor;
		}
		if (handbrakeButton != null && handbrakeButton.texture != null  && handbrakeInput < Mathf.Epsilon)
		{
			Color tempColor = handbrakeButton.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			handbrakeButton.texture.color = tempColor;
		}
		if (GearUp != null && GearUp.texture != null && !gearUp)
		{
			Color tempColor = GearUp.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			GearUp.texture.color = tempColor;
		}
		if (GearDown != null && GearDown.texture != null && !gearDown)
		{
			Color tempColor = GearDown.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			GearDown.texture.color = tempColor;
		}
		
		if (AutoManualShifting != null && AutoManualShifting.texture != null)
		{
			Color tempColor = AutoManualShifting.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			AutoManualShifting.texture.color = tempColor;
		}
		if (camera != null && camera.texture != null)
		{
			Color tempColor = camera.texture.color;
			tempColor.a = Values.AlphaOnRealesed;
			camera.texture.color = tempColor;
		}

	}

	/// <summary>
	/// Maps a rect given on an 800x600 reference layout to the current screen; for example x = 400
	/// on a 1600-pixel-wide screen becomes 800. It also stores the mapped x and y in rectX and
	/// rectY.
	/// </summary>
	Rect ResizeGUI(Rect _rect)
	{
		float FilScreenWidth = _rect.width / 800;
		float rectWidth = FilScreenWidth * Screen.width;
		float FilScreenHeight = _rect.height / 600;
		float rectHeight = FilScreenHeight * Screen.height;
		rectX = _rect.x / 800 * Screen.width;
		rectY = _rect.y / 600 * Screen.height;

		return new Rect(rectX,rectY,rectWidth,rectHeight);
		
	}

	void Awake() {

		isComp = false;
		steeringWheelIsTouching = false;
		// Sets the wheel's first rect; OnGUI recomputes it on every call while the wheel is shown.
		steeringWheelTextureRect = ResizeGUI(new Rect(steeringWheelGuiScale-scale_widht(160), Screen.height - steeringWheelGuiScale-scale_height(130), steeringWheelGuiScale, steeringWheelGuiScale));
		// GUI rects measure y from the top and touch positions from the bottom, so the centre's y
		// is flipped with Screen.height to match touches.
		steeringWheelWheelCenter = new Vector2 (steeringWheelTextureRect.x + (steeringWheelTextureRect.width*0.5f), Screen.height - steeringWheelTextureRect.y - (steeringWheelTextureRect.height * 0.5f));
		steeringWheelsteerAngle = 0;
		GearUp.alphaButtonReleased = Values.AlphaOnRealesed;
		GearUp.alphaButtonDown = Values.AlhaOnPressed;
		GearDown.alphaButtonReleased = Values.AlphaOnRealesed;
		GearDown.alphaButtonDown = Values.AlhaOnPressed;
	}

	/// <summary>
	/// While the wheel is grabbed, the wheel angle follows the change in the finger's angle from
	/// straight up around the centre. Vector2.Angle is unsigned (0 to 180), so the finger's side of
	/// the centre decides the sign. Example: a finger right of centre moving from 30 to 50 degrees
	/// (clockwise) lowers the angle by 20.
	/// </summary>
	void SteeringWheelControlling() {

		if (steeringWheelIsTouching) {
			
			foreach (Touch curTouch in Input.touches) {
				if (curTouch.fingerId == touchId) {
					touchPos = curTouch.position;
					// The lifted finger's last position is still applied in this call before the
					// wheel is released.
					if (curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled) {
						steeringWheelIsTouching = false;
					}
				}
			}
			
			float newAngle = Vector2.Angle(Vector2.up, touchPos - steeringWheelWheelCenter);

			// Touches within 20 pixels of the centre leave the angle unchanged, since there a
			// small move swings the direction widely; steeringWheelOldAngle is still updated
			// below.
			if (Vector2.Distance(touchPos, steeringWheelWheelCenter) > 20) {
				if (touchPos.x > steeringWheelWheelCenter.x) {
					steeringWheelsteerAngle -= newAngle - steeringWheelOldAngle;
				} else {
					steeringWheelsteerAngle += newAngle - steeringWheelOldAngle;
				}
			}
			
			if (steeringWheelsteerAngle > steeringWheelMaximumSteerAngle) {
				steeringWheelsteerAngle = steeringWheelMaximumSteerAngle;
			} else if (steeringWheelsteerAngle < -steeringWheelMaximumSteerAngle) {
				steeringWheelsteerAngle = -steeringWheelMaximumSteerAngle;
			}
			steeringWheelOldAngle = newAngle;
			
		} else {
			// Checking if user touched the steering wheel
			
			foreach(Touch curTouch in Input.touches) {
				if (curTouch.phase == TouchPhase.Began) {
					// Rect.Contains works in GUI coordinates, so the touch's y is flipped before
					// the test.
					if (steeringWheelTextureRect.Contains(new Vector2(curTouch.position.x, Screen.height - curTouch.position.y))) {
						steeringWheelIsTouching = true;
						steeringWheelOldAngle = Vector2.Angle(Vector2.up, curTouch.position - steeringWheelWheelCenter);
						touchId = curTouch.fingerId;
					}
				}
			}
			
			// Auto position of the wheel
			
			if (!Mathf.Approximately(0, steeringWheelsteerAngle)) {
				// Return speed is 20 degrees per second per unit of velo, so at velo 10 the wheel
				// recentres at 200 degrees per second and at standstill it does not return. A step
				// larger than the remaining angle snaps the wheel to 0 instead of overshooting.
				steeringWheelResetPosSpeed = Mathf.Abs(drivetrain.velo) * 20;
				float move = steeringWheelResetPosSpeed * Time.deltaTime;
				if (Mathf.Abs(move) > Mathf.Abs(steeringWheelsteerAngle)) {
					steeringWheelsteerAngle = 0;
				} else if (steeringWheelsteerAngle > 0) {
					steeringWheelsteerAngle -= move;
				} else {
					steeringWheelsteerAngle += move;
				}
			}

		}
		
	}
	
	/// <summary>
	/// Clears both angles so the next drag starts from a centred wheel with no leftover delta.
	/// </summary>
	public void ResetSteeringWheelAngles() {
		steeringWheelOldAngle = 0;
		steeringWheelsteerAngle = 0;
	}
	
	/// <summary>
	/// Unity may call OnGUI several times per frame, once per GUI event, so the wheel and slider
	/// code here, including the steps scaled by Time.deltaTime, can run more than once in a frame.
	/// </summary>
	void OnGUI() {

		if (Enabled){
			
			if (Values.showSteeringWheel && Values.steering == 0 && !Values.isFollowOneRow) {
				// Layout uses scale_widht and scale_height, so the wheel keeps its proportion
				// across screen sizes.
				steeringWheelGuiScale = scale_widht(320);
				if(texture_menu != null){
					texture_menu.pixelInset = new Rect(0,0,scale_widht(120),scale_widht(65));
				}
				steeringWheelTextureRect = new Rect(steeringWheelGuiScale-scale_widht(200), Screen.height - steeringWheelGuiScale-scale_height(180), steeringWheelGuiScale, steeringWheelGuiScale);
				steeringWheelWheelCenter = new Vector2 (steeringWheelTextureRect.x + (steeringWheelTextureRect.width*0.5f), Screen.height - steeringWheelTextureRect.y - (steeringWheelTextureRect.height * 0.5f));
				// GUI.matrix is saved and restored so that the rotation applies only to the wheel
				// texture and not to GUI drawn after it.
				Matrix4x4 p = GUI.matrix;
				GUIUtility.RotateAroundPivot(-steeringWheelsteerAngle, steeringWheelTextureRect.center + steeringWheelPivotPos);
				GUI.DrawTexture(steeringWheelTextureRect, steeringWheelTexture);
				GUI.matrix = p;
				SteeringWheelControlling();
			}
			
			
			int touchCount = Input.touchCount;
			
			for (int i = 0; i < touchCount; i++)
			{
				
				Touch touch = Input.GetTouch (i);
				
				// i_shift holds the fingerId of the finger on the shifter, which keeps it when
				// other fingers lift.
				if ((touch.phase!=TouchPhase.Ended && shifter != null && shifter.HitTest(touch.position)) || (isTouching && touch.fingerId == i_shift))
				{
					// Touch position is taken as a fraction of the screen and clamped to the
					// shifter box (x 0.782 to 0.99 minus offsetX, y 0.48 to 0.66). Four x columns
					// hold the gears: y above 0.6 is the upper row and below 0.56 the lower row.
					// Example: with offsetX 0, a touch at (0.85, 0.63) falls in the second column,
					// upper row, giving gear 4.
					if (isManual)
					{
						
						move_x  = (Input.GetTouch(i).position.x/Screen.width);
						move_y  = (Input.GetTouch(i).position.y/Screen.height);
						i_shift = touch.fingerId;
						isTouching = true;
						
						if (move_x > 0.99f-offsetX)
						{
							move_x = 0.99f-offsetX;
						}
						if (move_x < 0.782f-offsetX)
						{
							move_x = 0.782f-offsetX;
						}
						if (move_y > 0.66f)
						{
							move_y = 0.66f;
						}
						if (move_y < 0.48f)
						{
							move_y = 0.48f;
						}
						
						if (move_y < 0.6f && move_y > 0.56f)
						{
							gear_to_set = 1;
						}
						
						Vector2 what = new Vector2(0,0);
						// A touch outside every column keeps the knob at y 0.582, in the neutral
						// lane, so it can only slide sideways there.
						if ((move_x>0.74f-offsetX && move_x<0.8f-offsetX) ||
						    (move_x>0.83f-offsetX && move_x<0.87f-offsetX) ||
						    (move_x>0.9f-offsetX && move_x<0.925f-offsetX) ||
						    (move_x>0.955f-offsetX && move_x<0.99f-offsetX && move_y<0.582f))
						{
							if (move_x>0.74f-offsetX && move_x<0.8f-offsetX)
							{
								if (move_y>0.6f)
								{
									gear_to_set = 2;
									updated_gear = false;
								}
								if (move_y<0.56f)
								{
									gear_to_set = 3;
									updated_gear = false;
								}
							}
							
							if (move_x>0.83f-offsetX && move_x<0.87f-offsetX)
							{
								if (move_y>0.6f)
								{
									gear_to_set = 4;
									updated_gear = false;
								}
								if (move_y<0.56f)
								{
									gear_to_set = 5;
									updated_gear = false;
								}
							}
							
							if (move_x>0.9f-offsetX && move_x<0.925f-offsetX)
							{
								if (move_y>0.6f)
								{
									gear_to_set = 6;
									updated_gear = false;
								}
								if (move_y<0.56f)
								{
									gear_to_set = 7;
									updated_gear = false;
								}
							}
							
							// The rightmost lower slot gives reverse 0, except in menu 10, where
							// it gives neutral 1.
							if (move_x>0.955f-offsetX && move_x<0.99f-offsetX && move_y<0.56f)
							{
								if (Values.menuIndex !=10)
								{
									gear_to_set = 0;
								}
								else
								{
									gear_to_set = 1;
								}
								updated_gear = false;
							}
							if (onstart)
							{
								move_x = 0.84f-offsetX;
								onstart = false;
							}
							what = new Vector2(move_x,move_y);
						}
						else
						{
							if (onstart)
							{
								move_x = 0.84f-offsetX;
								move_y = 0.58f;
								onstart = false;
							}
							
							what = new Vector2(move_x,0.582f);
						}
						
						// GUITexture positions are viewport fractions, so move_x and move_y are
						// used directly.
						shifter.transform.position = what; 
					} 
				}
				
				if ((touch.phase==TouchPhase.Ended && touch.fingerId == i_shift) || touchCount == 0)
				{
					isTouching = false;
					clutch_pressed = false;
				}
				
				
				
			}
			
			for (int i = 0; i < touchCount; i++)
			{
				
				Touch touch = Input.GetTouch (i);
				
				// The slider follows the finger's x as a screen fraction at the fixed height
				// Values.analog_y_pos; its local x is then clamped to ±0.3, and analog_x_pos feeds
				// steering mode 2.
				if ((touch.phase!=TouchPhase.Ended && analog != null && analog.HitTest(touch.position)) || (isTouchin2 && touch.fingerId == i_shif2))
				{
					
					
					float move =  (Input.GetTouch(i).position.x/Screen.width);
					
					{
						isTouchin2 = true;
						i_shif2 = touch.fingerId;
					} 
					
					
					Vector3 what = new Vector2(move,Values.analog_y_pos);
					
					analog.transform.position = what;   
					analog_x_pos = analog.transform.localPosition.x;
					Vector3 temp1 = analog.transform.localPosition;
					temp1.x = Mathf.Clamp(temp1.x, -0.3f, 0.3f);
					analog.transform.localPosition = temp1;
				}
				
				if ((touch.phase == TouchPhase.Ended && touch.fingerId == i_shif2) || touchCount == 0)
				{
					isTouchin2 = false;
				}
				
				
			}
			
			// Once released, the slider eases back toward 0, covering a Time.deltaTime * 4 share
			// of the remaining distance on each call.
			if (!isTouchin2)
			{
				Vector3 what = analog.transform.localPosition;
				
				what.x = Mathf.Lerp(what.x,0,Time.deltaTime*4);
				analog.transform.localPosition = what;
				analog_x_pos = analog.transform.localPosition.x;
			}
			if (touchCount == 0 && isTouchin2)
			{
				isTouchin2 = false;
			}
			
			// A shifter released inside the neutral band (y between 0.56 and 0.6) selects gear 1.
			if (!isTouching && move_y < 0.6f && move_y > 0.56f)
			{
				gear_to_set = 1;
			}
			
			// A shifter released outside neutral in manual mode snaps to the slot of the
			// drivetrain's actual gear and fades the trace toward 0.1 alpha, then returns early,
			// so the fade-in below is skipped. Gear 1 leaves the knob where it is.
			if (!isTouching)
			{
				if ((move_y < 0.6f && move_y > 0.56f))
				{
					
				}
				else
				{
					if(isManual)
					{
						int g = GetComponent<Drivetrain>().gear;
						if (g == 0)
						{
							move_x = 0.96f-offsetX;
							move_y = 0.48f;
						}
						
						if (g == 1)
						{
							
						}
						
						if (g == 2)
						{
							move_x = 0.78f-offsetX;
							move_y = 0.66f;
						}
						
						if (g == 3)
						{
							move_x = 0.78f-offsetX;
							move_y = 0.48f;
						}
						
						if (g == 4)
						{
							move_x = 0.842f-offsetX;
							move_y = 0.66f;
						}
						
						if (g == 5)
						{
							move_x = 0.842f-offsetX;
							move_y = 0.48f;
						}
						
						if (g == 6)
						{
							move_x = 0.9f-offsetX;
							move_y = 0.66f;
						}
						
						if (g == 7)
						{
							move_x = 0.9f-offsetX;
							move_y = 0.48f;
						}
						if (onstart)
						{
							move_x = 0.84f-offsetX;
							move_y = 0.58f;
							onstart = false;
						}
						Vector2 what = new Vector2(move_x,move_y);
						shifter.transform.position = what; 
						
						if (move_y < 0.6f && move_y > 0.56f)
						{
							gear_to_set = 1;
						}
						
						if (trace.color.a > 0.1f)
						{
							Color tempColor = trace.color;
							tempColor.a = Mathf.SmoothDamp(tempColor.a, 0.1f, ref v, 1);
							trace.color = tempColor;
						}
						
						return;
					}
				}
			}
			// While the shifter is held, or rests in neutral, the trace fades toward full alpha
			// with a smoothing time of 2 seconds.
			if (trace.color.a < 1)
			{
				Color tempColor = trace.color;
				tempColor.a = Mathf.SmoothDamp(tempColor.a, 1f, ref v1, 2f);
				trace.color = tempColor;
			}
			if (onstart)
			{
				move_x = 0.84f-offsetX;
				move_y = 0.58f;
				onstart = false;
			}
			
		}
	}
	
	/// <summary>
	/// The stop and finish checks run outside free mode (menuIndex -1); everything in the second
	/// block runs only for the player's own car.
	/// </summary>
	void OnTriggerEnter(Collider other) 
	{
		if (Values.menuIndex !=-1)
		{
			// At the stop line the car is frozen in state 1 and marked ready, and other players
			// get the "SendValue" RPC with (1, 1) unless raceMode is -2.
			if (other.name == "stop" && !ready && !Values.RaceStarted && Values.car == gameObject)
			{
				state = 1;
				ready = true;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;   
				
				
				if (Values.raceMode != -2)
				{
					PhotonView componentPV = PhotonView.Get(gameObject.GetComponent<PhotonView>());
					componentPV.RPC("SendValue", PhotonTargets.Others, 1, 1 );
				}
			}
			
			
			// PlaceToRace picks the finish trigger: 0 uses Finish500, 1 uses Finish1000, and 2 or
			// 3 use Finish2000. The car's velocity is halved instead of stopped, and state 1
			// brakes it from the next GetInput on.
			if ((other.name == "Finish500" && Values.PlaceToRace==0) || (other.name == "Finish1000" && Values.PlaceToRace==1) ||
			    (other.name == "Finish2000" && Values.PlaceToRace==2) || (other.name == "Finish2000" && Values.PlaceToRace==3))
			{
				if (Values.car == gameObject)
				{
					state = 1;
					Values.carFinished = true;
					
					Vector3 tempV = GetComponent<Rigidbody>().velocity;
					GetComponent<Rigidbody>().velocity = tempV/2;
					if (Values.raceMode != -2)
					{
						Values.RaceStarted = false;
					}
				}
			}
		}
		
		if (Values.car == gameObject)
		{
			
			if (other.name == "water")
			{
				Values.StringMessage = "After the shower...";
				mainC.SetMessage(4,Color.green,30,true,40);
				Camera.main.GetComponent<SetCar>().toRoad();
				
				// Race modes 0 and -1 put the car back on the road; other modes call toRoad and
				// then open the main menu.
				if (Values.raceMode == 0 || Values.raceMode == -1)
				{
					Camera.main.GetComponent<SetCar>().toRoad();
				}
				else
				{
					mainC.MainMenuOpen();
				}
			}
			
			
			if (other.name == "out")
			{
				
				Values.StringMessage = "Out of the world...";
				mainC.SetMessage(4,Color.green,30,true,40);
				Camera.main.GetComponent<SetCar>().toRoad();
			}
			
			if (Values.menuIndex ==-1)
			{
				if (other.name == "garage" && Values.car == gameObject)
				{
					Values.StringMessage = "Welcome home...";
					mainC.SetMessage(4,Color.green,30,true,40);
					mainC.MainMenuOpen();
					PhotonNetwork.Disconnect();
				}
			}
			
			if (other.tag == "bonus")
			{
				
				// The bonus object's name must be an integer amount; if int.Parse throws, the
				// object is not destroyed and no money is added.
				int money_per_one = int.Parse(other.name);
				Values.UpdateMoney(money_per_one);
				Destroy(other.gameObject);
				Values.StringMessage = "+$"+money_per_one+"!";
				mainC.SetMessage(3,Color.green,30,false,40);
				label temp_label = other.GetComponent<label>();
				
				if (temp_label)
				{
					// Stores a per-bonus flag in PlayerPrefs, so it persists beyond this session.
					PlayerPrefs.SetInt("bonus"+temp_label.id,1);
				}
				
			}
			
			// Shows menu 21, mutes audio and hides the dash and wheel, then loads the terrain 0.2
			// seconds later through Invoke, so the hidden state is in place before loadTerrain
			// runs. invokeLoadTerrain undoes each of these after loading.
			if (other.name == "2terrain" && !loadingParts.terrain)
			{
				Values.isInCity = false;
				mainC.menues[21].SetActive(true);
				Invoke("invokeLoadTerrain", 0.2f);
				AudioListener.volume = 0;
				Values.show_dash = false;
				Values.showSteeringWheel = false;
			}
			
			if (other.name == "parking")
			{
				Camera.main.GetComponent<CarCamerasController>().SetCamera(0, Values.car.transform, false);
				
			}
			
			if (other.name == "2city")
			{
				loadingParts.destroyTerrain();
				Values.isInCity = true;
			}
			
		}
	}
	
	void invokeLoadTerrain()
	{
		loadingParts.loadTerrain();
		mainC.menues[21].SetActive(false);
		AudioListener.volume = 1;
		Values.show_dash = true;
		Values.showSteeringWheel = true;
	}
	
	/// <summary>
	/// Scales a length from a 1366-pixel-wide reference, truncating: 320 on a 1920-wide screen
	/// gives 449.
	/// </summary>
	int scale_widht(int input)
	{
		float temp = ((float)Screen.width*input)/1366;
		return (int)temp;
	}
	
	/// <summary>
	/// Scales from a 730-pixel-high reference: 180 on a 1080-high screen gives 266.
	/// </summary>
	int scale_height(int input)
	{
		float temp = ((float)Screen.height*input)/730;
		return (int)temp;
	}
	
	/// <summary>
	/// Has effect only when the drivetrain is not automatic; updated_gear is set even when the gear
	/// already matches.
	/// </summary>
	void set_gear(int need_gear)
	{
		if (drivetrain.automatic==false)
		{
			updated_gear = true;
			if (need_gear != drivetrain.gear)
			{
				GetComponent<Drivetrain> ().gear = need_gear;
			}
			
			
		}
	}
	
	void OnCollisionEnter( Collision collInfo )
	{
	}
	
}
