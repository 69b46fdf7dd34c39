// Stand-in for the multiplayer service's client (Photon PUN classic): the stream of an observed object's values.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	bool write;
	Queue<object> data;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = new Queue<object>(incomingData ?? new object[0]);
	}

	public bool isWriting
	{
		get { return write; }
	}

	public void SendNext(object obj)
	{
		// Queues even on a reading stream, unlike PUN, which logs an error and sends nothing.
		data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		// In write mode this returns the stream's own queued values, unlike PUN, which logs an
		// error and returns null.
		return data.Dequeue();
	}

	public object[] ToArray()
	{
		return data.ToArray();
	}

	public void Serialize(ref Vector3 obj)
	{
		// With no value left, reading throws here, unlike PUN, which leaves obj as it was.
		if (write) SendNext(obj); else obj = (Vector3)ReceiveNext();
	}

	public void Serialize(ref Quaternion obj)
	{
		if (write) SendNext(obj); else obj = (Quaternion)ReceiveNext();
	}

	public void Serialize(ref float obj)
	{
		if (write) SendNext(obj); else obj = (float)ReceiveNext();
	}

	public void Serialize(ref bool obj)
	{
		if (write) SendNext(obj); else obj = (bool)ReceiveNext();
	}

	public void Serialize(ref int obj)
	{
		if (write) SendNext(obj); else obj = (int)ReceiveNext();
	}
}
