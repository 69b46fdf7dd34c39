/*
 * Static registry that shows, spawns and removes the world's large pieces by slot in partPosition:
 * 0 city, 1 bridge, 2 terrain, 3 garage, 4 sell-cars. Terrain, bridge and sell-cars are loaded
 * from Resources by name and instantiated at their slot's position and rotation, and the static
 * field guards against a second copy. partPosition must hold at least five transforms before any
 * load or destroy call.
 */
using UnityEngine;

public class loadingParts : MonoBehaviour {
   public static GameObject terrain;
     public static GameObject garage;
	 public static GameObject city;
		public static GameObject bridge;
	public static GameObject sellCarPart;
	static string cityS  = "city";
	static string bridgeS  = "bridge";
	static string terrainS  = "scene";
	static string garageS  = "garage";
	static string sellCarsS = "sellCars";

		public static Transform[] partPosition;
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// City and garage toggle the placeholder at their slot instead of instantiating a prefab;
	/// bridge and sell-cars unloading also destroy the instantiated part.
	/// </summary>
	public static void loadCity(){
		Transform pos = partPosition [0];
		if (!city) {
			pos.gameObject.SetActive (true);
		}
	}

	public static void destroyCity(){
		Transform pos = partPosition [0];
		pos.gameObject.SetActive (false);
	}

	public static void loadTerrain()
	{		
		Transform pos = partPosition [2];
		
		if (!terrain) {
			// After Destroy, Unity reports the field as null, so a later load creates a fresh
			// copy.
			terrain = (GameObject)Instantiate( Resources.Load(terrainS,typeof(GameObject)), pos.position, Quaternion.Euler (pos.eulerAngles));
		}
	}
	public static void destroyTerrain(){
		if (terrain) {
			Destroy (terrain);
			// Frees the assets left unreferenced once the terrain is gone; the call is
			// asynchronous.
			Resources.UnloadUnusedAssets	 ();
		}
	}

	public static void loadGarage(){
		Transform pos = partPosition [3];
		if (!garage) {
			pos.gameObject.SetActive (true);
		}
	}
	public static void destroyGarage(){
		Transform pos = partPosition [3];
		pos.gameObject.SetActive (false);
	}
	public static void loadBridge(){
		Transform pos = partPosition [1];
		if (!bridge) {
		 bridge = (GameObject)Instantiate( Resources.Load(bridgeS,typeof(GameObject)), pos.position, Quaternion.Euler (pos.eulerAngles));
		}
	}
	public static void destroyBridge(){
		
		Transform pos = partPosition [1];
		pos.gameObject.SetActive (false);
		if (bridge) {
			Destroy (bridge);
		}
	}

	public static void loadSellCarPart(){
		Transform pos = partPosition [4];
		if (!sellCarPart) {
			sellCarPart = (GameObject)Instantiate( Resources.Load(sellCarsS,typeof(GameObject)), pos.position, Quaternion.Euler (pos.eulerAngles));
		}
	}
	public static void destroySellCarPart(){
		Transform pos =  partPosition [4];
		pos.gameObject.SetActive (false);
		if (sellCarPart) {
			Destroy (sellCarPart);
		}
	}

	public static bool isEmpty(Vector3 c,Vector3 d,Vector3 eul){
		// CheckBox takes half extents, so d is the full size: d (4,2,6) tests half extents
		// (2,1,3). A true result from isEmpty means no collider overlaps.
		bool t =Physics.CheckBox (c, d / 2, Quaternion.Euler (eul));
		return !t;
	}
}
