// Stand-in for the Messenger event hub: listeners by name; a broadcast calls them all, and one that
// nobody listens to does nothing.
using System;
using System.Collections.Generic;

public delegate void Callback ();
public delegate void Callback<T> (T arg);

public static class Messenger {
	static Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

	public static void AddListener (string name, Callback handler) { Add(name, handler); }
	public static void Broadcast (string name) { (Get(name) as Callback)?.Invoke(); }
	// For a new scene: the old scene's listeners are gone.
	public static void Cleanup () { listeners.Clear(); }

	internal static void Add (string name, Delegate handler) {
		listeners[name] = Delegate.Combine(Get(name), handler);
	}
	internal static Delegate Get (string name) {
		Delegate d;
		listeners.TryGetValue(name, out d);
		return d;
	}
}

public static class Messenger<T> {
	public static void AddListener (string name, Callback<T> handler) { Messenger.Add(name, handler); }
	public static void Broadcast (string name, T arg) { (Messenger.Get(name) as Callback<T>)?.Invoke(arg); }
}
