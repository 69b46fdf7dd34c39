// Stand-in for the multiplayer service's client (Photon PUN classic): a networked object's view.
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public class PunRPC : System.Attribute { }

public struct PhotonMessageInfo { }

public class PhotonView : MonoBehaviour
{
	public object[] instantiationData;

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	// Runs the method on this GameObject's scripts at once when the targets take in this client; what would
	// reach another client is added to PhotonNetwork.sent.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		bool here = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered;
		if (target == PhotonTargets.MasterClient)
		{
			here = PhotonNetwork.isMasterClient;
		}
		if (target != PhotonTargets.MasterClient || !here)
		{
			object[] message = new object[parameters.Length + 1];
			message[0] = methodName;
			parameters.CopyTo(message, 1);
			PhotonNetwork.sent.Add(message);
		}
		if (here)
		{
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
			{
				MethodInfo method = mb.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (mb.gameObject == gameObject && method != null)
				{
					method.Invoke(mb, parameters);
				}
			}
		}
	}

	// The other client's update of this object: the observed components (the IPunObservable ones on this GameObject) read data.
	public void ReceiveUpdate(params object[] data)
	{
		Serialize(new PhotonStream(false, data));
	}

	// What this client would send of this object: the observed components write; their values in order.
	public object[] WriteUpdate()
	{
		PhotonStream stream = new PhotonStream(true, null);
		Serialize(stream);
		return stream.ToArray();
	}

	void Serialize(PhotonStream stream)
	{
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
		{
			if (mb.gameObject == gameObject && mb is IPunObservable)
			{
				((IPunObservable)mb).OnPhotonSerializeView(stream, new PhotonMessageInfo());
			}
		}
	}
}
