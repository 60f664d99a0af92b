// Stand-in for the Ultimate Mobile plug-in's SA_Singleton: one plain instance per type, dropped when the world resets.
using UnityEngine;

public abstract class SA_Singleton<T> where T : SA_Singleton<T>, new()
{
	static T instance;

	static SA_Singleton() { EngineHost.OnReset += () => instance = null; }

	public static T Instance { get { return instance ?? (instance = new T()); } }
}
