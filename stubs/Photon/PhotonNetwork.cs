// Stand-in for the multiplayer service's client (Photon PUN classic): one client in its own room, the master client.
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
	public static bool connected, inRoom, isMasterClient;

	// What this client sent to the others, one { method name, arguments... } per RPC; nobody receives it here.
	public static List<object[]> sent = new List<object[]>();

	static int lastViewID;

	public static int AllocateViewID()
	{
		return ++lastViewID;
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		connected = true;
		return true;
	}

	public static bool CreateRoom(string roomName)
	{
		inRoom = isMasterClient = connected;
		return connected;
	}

	public static void Disconnect()
	{
		connected = inRoom = isMasterClient = false;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
	{
		GameObject go = Object.Instantiate(Resources.Load(prefabName, typeof(GameObject)), position, rotation) as GameObject;
		PhotonView view = go.GetComponent<PhotonView>();
		if (view)
		{
			view.instantiationData = data;
			view.viewID = AllocateViewID();
		}
		return go;
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return Instantiate(prefabName, position, rotation, group, data);
	}

	public static void Destroy(GameObject targetGo)
	{
		Object.Destroy(targetGo);
	}
}
