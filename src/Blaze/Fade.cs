using UnityEngine;
using System;

namespace Blaze
{
	[Serializable]
	public class Fade : Effect<Fade>
	{
		/**
     	* The alpha to fade to
     	*/
		public AnimationCurve alpha;

		/**
     	* The duration of the effect
     	*/
		internal float duration;

		/**
     	* The fade in or out
     	*/
		internal AnimDirection direction;
	}
}
