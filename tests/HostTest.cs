using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The stand-in's state is global: each test starts from a cleared host and builds its scene through
/// the host, as the engine loads one from its file.
/// </summary>
public abstract class HostTest
{
	protected HostTest()
	{
		Host.Reset();
	}

	protected static void Load(Action build)
	{
		Host.Scene("Test", build);
		Host.Load("Test");
	}

	protected static GameObject Make(string name, Vector3 position, string tag = "Untagged")
	{
		GameObject made = new GameObject(name);
		made.transform.position = position;
		made.tag = tag;
		return made;
	}

	// A player standing still in the air, tagged "Player", with a box collider and a Rigidbody.
	protected static GameObject Player(Vector3 position)
	{
		GameObject player = Make("Player", position, "Player");
		player.AddComponent<Rigidbody>().useGravity = false;
		player.AddComponent<BoxCollider>();
		return player;
	}

	// Whether an active object of that name is in the scene.
	protected static bool Active(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
