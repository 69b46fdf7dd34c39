// Stand-in for the Unity engine (UnityEngine): materials, meshes, renderers, camera, light, audio and GUI types; nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Only two modes exist here; Unity's ShadowCastingMode also has TwoSided and ShadowsOnly.
	/// </summary>
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.UI
{
}

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, made once per name and then reused; Unity's Shader.Find returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are ignored, and the texture holds no pixels or size.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	// Keeps named colours, floats and textures; color is "_Color", mainTexture is "_MainTex".
	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Material(Shader shader) { this.shader = shader; colors["_Color"] = Color.white; }
		public Material(Material source) { name = source.name; shader = source.shader; CopyPropertiesFromMaterial(source); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.clear; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void CopyPropertiesFromMaterial(Material m)
		{
			foreach (var p in m.colors) colors[p.Key] = p.Value;
			foreach (var p in m.floats) floats[p.Key] = p.Value;
			foreach (var p in m.textures) textures[p.Key] = p.Value;
		}
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		// Returns and takes copies, as the engine does.
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		/// <summary>
		/// Does nothing here; this mesh keeps only vertices and has none of the normals or
		/// triangles a Unity mesh has.
		/// </summary>
		public void RecalculateNormals() { }
		// The mesh becomes the instances' vertices, each through its matrix when useMatrices.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			// mergeSubMeshes is ignored, and only vertices are joined; Unity's CombineMeshes also
			// merges triangles, normals and UVs.
			List<Vector3> all = new List<Vector3>();
			foreach (CombineInstance ci in combine)
				if (ci.mesh != null)
					foreach (Vector3 v in ci.mesh.verts) all.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
			verts = all.ToArray();
		}
	}
	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[System.NonSerialized] bool own;
		public Mesh sharedMesh { get { return shared; } set { shared = value; own = false; } }
		// The first use gives this filter its own copy of the shared mesh (or a new empty mesh).
		public Mesh mesh
		{
			get
			{
				if (!own || shared == null)
				{
					Mesh m = new Mesh { name = shared != null ? shared.name + " Instance" : "" };
					if (shared != null) m.vertices = shared.vertices;
					shared = m;
					own = true;
				}
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true, receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		Material[] mats = new Material[0];
		[System.NonSerialized] bool own;
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); own = false; } }
		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; own = false; }
		}
		// The first use gives this renderer its own copy of the shared material; later uses give that copy.
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null)
				{
					mats[0] = new Material(mats[0]) { name = mats[0].name + " (Instance)" };
					own = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float[] layerCullDistances = new float[32];
		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Frame.objects)
					if (g.tag == "MainCamera" && g.Live)
						foreach (Component c in g.components)
							if (c is Camera cam && cam.enabled && !cam.destroyed) return cam;
				return null;
			}
		}
	}

	public class Light : Behaviour { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float spatialBlend;
		/// <summary>
		/// Plays nothing, unlike Unity's AudioSource.Play.
		/// </summary>
		public void Play() { }
	}
	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleEmitter : Component { }

	public class GUIElement : Behaviour
	{
		// Pixel rect: transform.position (viewport units) times the screen size, plus pixelInset.
		public Rect GetScreenRect()
		{
			// The size comes from pixelInset alone; Unity's GUITexture also adds
			// transform.localScale times the screen size.
			Vector3 p = transform.position;
			Rect r = this is GUITexture t ? t.pixelInset : new Rect(0, 0, 0, 0);
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y)); }
	}
	public class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		/// <summary>
		/// Box and DrawTexture draw nothing here.
		/// </summary>
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}
	public static class GUIUtility
	{
		// Turns GUI.matrix by angle degrees about the pivot.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
