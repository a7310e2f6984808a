// Stand-in for UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.SceneManagement:
// events that keep their listeners and call them in order; scene loads go to the engine loop.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> listeners = new List<Delegate>();
		protected void Raise(params object[] args)
		{
			foreach (Delegate d in listeners.ToArray())
			{
				try { d.DynamicInvoke(args); }
				catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
	}

	/// <summary>
	/// Only AddListener and Invoke exist here, while Unity's events also offer RemoveListener and
	/// RemoveAllListeners, so a listener stays once added.
	/// </summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void Invoke() { Raise(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
		public void Invoke(T0 arg) { Raise(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.RequestScene(name); }
	}
}
