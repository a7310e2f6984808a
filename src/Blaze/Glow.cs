using UnityEngine;
using System;

namespace Blaze
{
	[Serializable]
	public class Glow : Effect<Glow>
	{
		/**
     	* The alpha to pulse to
     	*/
		public AnimationCurve alpha;
		
		/**
     	* Whether or not to start glowing when the component wakes
     	*/
		public bool startOnWake;
		
		/**
     	* Whether or not to glow forever. This property is readonly. To
     	* control whether the effect runs forever, set this as the post wrap mode
     	* for the animation curve, which will determine if the property returns
     	* true or false.
     	*/
		public bool forever
		{
			get
			{
				return alpha.postWrapMode == WrapMode.Loop || alpha.postWrapMode == WrapMode.PingPong;
			}
		}

		/**
     	* The duration of the glow
     	*/
		internal float duration;
	}
}
