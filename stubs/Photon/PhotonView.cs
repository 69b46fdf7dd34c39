// Stand-in for the multiplayer service's client (Photon PUN classic): a networked object's view.
using UnityEngine;

public enum PhotonTargets { Others }

public class PunRPC : System.Attribute { }

public struct PhotonMessageInfo { }

public class PhotonView : MonoBehaviour
{
	public object[] instantiationData;
	// A view id given by this client (PhotonNetwork.Instantiate, or the game with AllocateViewID) makes the object this
	// client's own: it writes its updates; the other player's objects are only read. written: the last update written.
	public int viewID;
	public object[] written;
	const float SendInterval = 0.1f; // the service's send rate, ten updates a second
	float sinceSent;

	public static PhotonView Get(Component component)
	{
		return component.GetComponent<PhotonView>();
	}

	// What would reach the other client is added to PhotonNetwork.sent.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		object[] message = new object[parameters.Length + 1];
		message[0] = methodName;
		parameters.CopyTo(message, 1);
		PhotonNetwork.sent.Add(message);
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

	// The network's part: while in a room, this client's objects write their update at the send rate.
	void Update()
	{
		sinceSent += Time.deltaTime;
		if (PhotonNetwork.inRoom && viewID != 0 && sinceSent >= SendInterval)
		{
			sinceSent = 0;
			written = WriteUpdate();
		}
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
