// The tests play the game as the host does: the host's scene, its commands, the engine stand-in's frames.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
	// No server answers here: the online jobs start their own (Online).
	protected const string NoServer = "http://127.0.0.1:9/";
	protected Commands game;
	protected ScoreServer server;
	readonly CultureInfo culture = CultureInfo.CurrentCulture;

	protected Play(bool online = false)
	{
		Scene.Reset();
		PlayerPrefs.DeleteAll();
		string url = NoServer;
		if (online)
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			server = new ScoreServer();
			server.Start(port);
			url = "http://127.0.0.1:" + port + "/";
		}
		game = new Commands(url);
	}

	// Runs the commands one after the other and returns what the host printed.
	protected string Do(params string[] lines)
	{
		string output = "";
		foreach (string line in lines)
			output += game.Run(line);
		return output;
	}

	protected static T Cam<T>() where T : Component
	{
		return Camera.main.GetComponent<T>();
	}

	public void Dispose()
	{
		if (server != null)
			server.Stop();
		Scene.Reset();
		CultureInfo.CurrentCulture = culture;
	}
}
