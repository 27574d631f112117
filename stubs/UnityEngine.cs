// A plain stand-in for the Unity engine, which is not to be had here: what SmartIAPListener calls,
// and what the start and the tests call to play the engine's part. Nothing more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {

	// the GameObject is gone; its enabled behaviours get OnDisable
	public static void Destroy(Object obj)
	{
		GameObject go = (GameObject)obj;
		GameObject.all.Remove(go);
		foreach (Behaviour b in go.components.OfType<Behaviour>())
			if (b.enabled)
				b.Call("OnDisable");
	}

	// there are no scene loads here
	public static void DontDestroyOnLoad(Object target)
	{
	}
}

public class GameObject : Object {

	internal static List<GameObject> all = new List<GameObject>();
	internal List<Component> components = new List<Component>();
	public string tag = "Untagged";

	public GameObject()
	{
		all.Add(this);
	}

	// Awake, then OnEnable unless Awake destroyed the GameObject
	public T AddComponent<T>() where T : Component, new()
	{
		T component = new T();
		component.gameObject = this;
		components.Add(component);
		component.Call("Awake");
		if (all.Contains(this) && component is Behaviour b && b.enabled)
			component.Call("OnEnable");
		return component;
	}
}

public class Component : Object {

	public GameObject gameObject { get; internal set; }

	public void SendMessage(string methodName)
	{
		bool received = false;
		foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>())
			received |= m.Call(methodName);
		if (!received)
			Debug.Log("SendMessage " + methodName + " has no receiver!");
	}

	// calls the method of that name, public or private, as the engine does; false where there is none
	internal bool Call(string methodName)
	{
		MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
		method?.Invoke(this, null);
		return method != null;
	}
}

public class Behaviour : Component {

	private bool _enabled = true;

	public bool enabled
	{
		get { return _enabled; }
		set
		{
			if (value == _enabled)
				return;
			_enabled = value;
			Call(value ? "OnEnable" : "OnDisable");
		}
	}
}

public class MonoBehaviour : Behaviour {
}

public class Camera : Behaviour {

	// the camera whose GameObject is tagged "MainCamera"
	public static Camera main
	{
		get { return GameObject.all.Where(go => go.tag == "MainCamera").SelectMany(go => go.components).OfType<Camera>().FirstOrDefault(); }
	}
}

public static class Debug {

	public static void Log(object message)
	{
		Console.WriteLine(message);
	}
}

}
