using UnityEngine;

public class LODcam : MonoBehaviour {
	/// <summary>
	/// One distance per layer, 32 layers; zero falls back to the far clip plane.
	/// </summary>
	public float[] lodDistances = new float[32];
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplied every frame, so edits take effect on whichever camera is main.
		Camera.main.layerCullDistances = lodDistances;
	}
}
