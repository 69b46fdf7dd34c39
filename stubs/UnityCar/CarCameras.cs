// Stand-in for the UnityCar camera scripts: the camera settings as fields; nothing is drawn or moved.
using UnityEngine;

public class CarCameras : MonoBehaviour
{
	public bool driverView, isbegan;
	public float pitchAngle, yawAngle, height = 1.5f, xAngle, yAngle;
}

public class CarCamerasController : MonoBehaviour
{
	public int i;

	public void SetCamera(int cameraMode, Transform cameraTarget, bool reset)
	{
	}
}
