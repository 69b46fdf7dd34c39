using UnityEngine;
using System.Collections;

class NonCachingLoadExample : MonoBehaviour
{
    public string BundleURL;
    public string AssetName;

    IEnumerator Start()
    {
        using (WWW www = new WWW(BundleURL))
        {
            // Wait for download to complete
            yield return www;

            // Handle errors
            if (www.error != null)
                throw new System.Exception("WWW download had an error:" + www.error);
            AssetBundle bundle = www.assetBundle;

            // Only an exact empty string takes this branch; a null AssetName goes on to LoadAsset.
            if (AssetName == string.Empty)
            {
                Instantiate(bundle.mainAsset);
            }
            else
            {
                // The instance stays in the scene after bundle.Unload(false), because false keeps
                // assets that were already loaded.
                Instantiate(bundle.LoadAsset(AssetName));
            }

            // Unload all assetBundles...
            bundle.Unload(false);
        } // memory is freed from the web stream (www.Dispose() gets called implicitly)

    }
}
