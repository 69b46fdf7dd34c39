/*
 * Unless the menu index is 8, Awake merges every child mesh into one new child mesh per material
 * and destroys the original child objects. When this object has a parent, combined meshes are
 * renamed and handled by material name. Brake and body materials are copied into new instances and
 * passed to a BrakeLights component on the parent, and a few materials are set to cast shadows.
 * The wheel mesh shares its material with later cars through Values.CurrentWheelMat, and the
 * Default-Material mesh is removed. Camera.main must carry a SetCar component.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
	private Material change_default;
	
	public Material WheelMat;
	
	void Awake()
	{
		if(Values.menuIndex != 8)
		{
			change_default = Camera.main.GetComponent<SetCar>().DefaultMat;
	    // Avoid shrinking imported pieces
	    Matrix4x4 myTransform = transform.worldToLocalMatrix;
      // Each list collects the pieces that are merged into one mesh for that material key.
      Dictionary<Material, List<CombineInstance>> combines = new Dictionary<Material, List<CombineInstance>>();
      
		//We need to find all the meshes in the children first
		foreach (MeshRenderer mr in GetComponentsInChildren<MeshRenderer>())
		{
      // Every shared material of every child renderer becomes a key, and null slots are skipped.
      foreach (Material m in mr.sharedMaterials)
      {
        //This material has not been seen, let's add it
        if (m != null && !combines.ContainsKey(m))
        {
          combines.Add(m, new List<CombineInstance>());
        }
      }
		}

      //Now we separate evrything by materials
      foreach (MeshFilter mf in GetComponentsInChildren<MeshFilter>())
			{
        if (mf.sharedMesh == null)
          continue;
				CombineInstance ci = new CombineInstance();
				ci.mesh = mf.sharedMesh;
				// The child's world matrix, multiplied by this object's inverse, places the piece
				// in this object's local space. The combined object therefore sits at local
				// identity, as set below, to keep the pieces where they were.
				ci.transform = myTransform * mf.transform.localToWorldMatrix;
				// Each piece is filed under its renderer's first material, which the loop above
				// already added as a key.
				combines[mf.GetComponent<Renderer>().sharedMaterial].Add(ci);

				mf.GetComponent<Renderer>().enabled = false;

				// Destroy only takes effect at the end of the frame, so the renderer is disabled
				// as well to hide the child at once.
				Destroy(mf.gameObject);
			}
			
			// Exchange the materials with the new mesh
			foreach(Material mat in combines.Keys)
			{
				GameObject go = new GameObject("Combined mesh");
				
				go.transform.parent             = transform;
				go.transform.localPosition          = Vector3.zero;
				go.transform.localRotation          = Quaternion.identity;
				go.transform.localScale             = Vector3.one;
				
				MeshFilter filter        = go.AddComponent<MeshFilter>();
				// Merges all pieces into a single submesh and applies each piece's matrix.
				filter.mesh.CombineMeshes(combines[mat].ToArray(), true, true);
				
				MeshRenderer renderer    = go.AddComponent<MeshRenderer>();
				renderer.material        = mat;
				renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				renderer.receiveShadows    = false;
				
				//Check if root has brakelights for special case
				if(transform.parent)
				{		
					// Brake and body parts get their own material instances, built from the source
					// shader, so that BrakeLights receives materials owned by this car.
					if(mat.name == "brake")
					{
						go.name = "brake";
	
						Material newMat1 = new Material(mat.shader);
						newMat1.color = mat.color;
						renderer.material = newMat1;
						
						//Reassign brakeligh, get data from other car meshes and save it into brakelights script
						if(transform.parent.GetComponent<BrakeLights>())
						{
							BrakeLights script = transform.parent.GetComponent<BrakeLights>();
							script.brakeLights = newMat1;
						}		
					}
					  
					if(mat.name == "old interier")
					{
						if(transform.parent.GetComponent<BrakeLights>())
						{
							BrakeLights script = transform.parent.GetComponent<BrakeLights>();
							script.initialInterier = go.gameObject;
						}		
					}
					  
					if(mat.name == "brake2")
					{
						go.name = "brake2";
	
						// The brake2 copy keeps the texture but is tinted red through _TintColor.
						// BrakeLights.initilize is then called, right after brakeLights2 is
						// assigned.
						Material newMat2 = new Material(mat.shader);		
						Color col = Color.red;
						newMat2.SetColor ("_TintColor", col);
						newMat2.mainTexture = mat.mainTexture;
						renderer.material = newMat2;
						
						//Reassign brakeligh, get data from other car meshes and save it into brakelights script
						if(transform.parent.GetComponent<BrakeLights>())
						{
							BrakeLights script = transform.parent.GetComponent<BrakeLights>();
							script.brakeLights2 = newMat2;
							script.initilize();
						}		
					}
					
					// Black, plastic and F360-Glass parts cast shadows but do not receive them.
					if(mat.name == "black")
					{
						renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
						renderer.receiveShadows    = false;
					}
					
					if(mat.name == "plastic")
					{
						renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
						renderer.receiveShadows    = false;
					}	

					if(mat.name == "F360-Glass")
					{
						renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
						renderer.receiveShadows    = false;
					}	

					// The body is recognised by its material having the same name as this
					// GameObject. Its copy keeps color, reflect color, cubemap and texture, with
					// shininess fixed at 1.
					if(mat.name == transform.name)
					{
						go.name = "body";						
						
						Material newMat = new Material(mat.shader);		
						Color col = mat.color;
						newMat.color = col;
						newMat.SetColor ("_ReflectColor", mat.GetColor("_ReflectColor"));
						newMat.SetTexture("_Cube", mat.GetTexture("_Cube"));
						newMat.SetFloat("_Shininess", 1.0f);
						newMat.mainTexture = mat.mainTexture;
						renderer.material = newMat;
						renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
						renderer.receiveShadows    = true;
						
						//Reassign brakeligh, get data from other car meshes and save it into brakelights script
						if(transform.parent.GetComponent<BrakeLights>())
						{			
							BrakeLights script = transform.parent.GetComponent<BrakeLights>();
							script.CarMaterial = newMat;
							script.body = go.gameObject;					
						}
					}
				}
							
				if(mat.name == "WMat" && Values.menuIndex != 8)
				{
					renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
					go.name = "WMat";
					Material tMat;

					// The first wheel creates a material that holds only the source cubemap and
					// stores it in Values.CurrentWheelMat. Later wheels reuse that stored
					// material. The renderer itself is given Values.WSet.
					if(Values.CurrentWheelMat == null)
					{
						tMat = new Material(mat.shader);
						tMat.SetTexture("_Cube", mat.GetTexture("_Cube"));
					}
					else
					{
						tMat = Values.CurrentWheelMat;
					}
					
					renderer.material = Values.WSet;	
					Values.CurrentWheelMat = tMat;
					
					WheelMat = tMat;

				}				
				
				// The combined object built for Default-Material is discarded.
				if(mat.name == "Default-Material")
				{
					Destroy(go.gameObject);
				}
				
				
			}
		}
	}
}
