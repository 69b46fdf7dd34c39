/*
 * Downloads a car model's interior bundle in a coroutine, attaches the instantiated interior to
 * the car at its local origin, hides the car's built-in interior and saves "CarInterierShow" plus
 * the model as 1. A download error shows a message for ten seconds instead.
 */
using UnityEngine;
using System.Collections;

public class AssetLoader : MonoBehaviour
{
	public string BundleURL;
	
	public void DownloadAsset(int carModel, GameObject car)
	{
		StartCoroutine(DownloadAsset2(carModel, car));
	}
	
	//the interior bundle of a car model holds one asset: "interior" + model
	IEnumerator DownloadAsset2(int carModel, GameObject car)
	{
		WWW www = new WWW(BundleURL + "?car=" + carModel);
		yield return www;
		
		if(www.error != null)
		{
			Values.StringMessage = "The interior could not be downloaded. Please try again later.";
			Values.mainController.SetMessage(10, Color.white, 35, true, 30);
			yield break;
		}
		
		AssetBundle bundle = www.assetBundle;
		GameObject interior = Instantiate(bundle.LoadAsset("interior" + carModel)) as GameObject;
		// Unload(false) frees the bundle's data but keeps the interior already instantiated from
		// it.
		bundle.Unload(false);
		
		interior.transform.parent = car.transform;
		interior.transform.localPosition = Vector3.zero;
		interior.transform.localRotation = Quaternion.identity;
		
		BrakeLights brakeLights = car.GetComponent<BrakeLights>();
		if(brakeLights.initialInterier)
		{
			brakeLights.initialInterier.SetActive(false);
		}
		
		PlayerPrefs.SetInt("CarInterierShow" + carModel, 1);
	}
}
