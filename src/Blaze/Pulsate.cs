using UnityEngine;
using System;

namespace Blaze
{
	[Serializable]
	public class Pulsate : Effect<Pulsate>
	{
		/**
     	* The scale to bounce to
     	*/
		public AnimationCurve scale;

		/**
     	* The duration of the effect
     	*/
		internal float duration;
		
		/**
     	* Whether or not to start pulsing when the component wakes
     	*/
		public bool startOnWake;
		
		/**
     	* Whether or not to pulsate forever. This property is readonly. To
     	* control whether the effect runs forever, set this as the post wrap mode
     	* for the animation curve, which will determine if the property returns
     	* true or false.
     	*/
		public bool forever
		{
			get
			{
				return scale.postWrapMode == WrapMode.Loop || scale.postWrapMode == WrapMode.PingPong;
			}
		}
	}
}
