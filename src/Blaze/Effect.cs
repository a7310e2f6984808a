using UnityEngine;
using System;

namespace Blaze
{
	[Serializable]
	public class Effect<T> where T : Effect<T>
	{
		/**
		 * A delay to apply before the effect
		 */
		[NonSerialized]
		public float delay;

		/**
		 * The action to run when the effect completes
		 */
		[NonSerialized]
		public Action callback;

		internal bool active;

		internal float elapsed;

		/**
		 * How fast the effect runs
		 */
		public float speed = 1.0f;

		public T Speed(float speed)
		{
			this.speed = speed;
			return (T)this;
		}

		public T Delay(float delay)
		{
			this.delay = delay;
			return (T)this;
		}

		public T Callback(Action callback)
		{
			this.callback = callback;
			return (T)this;
		}
	}
}
