// Stand-in for Unity's MonoBehaviour: coroutines (null, WaitForSeconds, WaitForEndOfFrame,
// nested IEnumerator, Coroutine), Invoke / InvokeRepeating / CancelInvoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines run as a stack of enumerators advanced by Step, with waits kept in resumeAt,
	/// waitFor and atEndOfFrame; Invoke only records method names.
	/// </summary>
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal bool done, atEndOfFrame;
		internal float resumeAt;
		internal Coroutine waitFor;

		// Runs the coroutine up to its next yield; marks it done when it has ended.
		internal void Step()
		{
			atEndOfFrame = false;
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
				else if (y is WaitForEndOfFrame) atEndOfFrame = true;
				else if (y is Coroutine) waitFor = (Coroutine)y;
				return;
			}
			done = true;
		}
		internal bool Ready { get { return !done && Time.time >= resumeAt && (waitFor == null || waitFor.done); } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();


		/// <summary>
		/// Starts the coroutine even on an inactive game object, unlike Unity, which logs an error
		/// and does not start it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			if (c.done) coroutines.Remove(c);
			return c;
		}
		public void StopCoroutine(Coroutine c) { if (c != null) { c.done = true; coroutines.Remove(c); } }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) StopCoroutine(c); }

		public void Invoke(string method, float time) { InvokeRepeating(method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			invokes.Add(new Engine.Invocation { method = method, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { invokes.Clear(); }
		public void CancelInvoke(string method) { invokes.RemoveAll(i => i.method == method); }
	}
}
