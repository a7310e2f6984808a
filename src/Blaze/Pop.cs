using UnityEngine;
using System;


namespace Blaze
{
	[Serializable]
	public class Pop : Effect<Pop>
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
		* A multiplier to apply to the amplitude of the scale.
		*/
		public float amplitude = 1.0f;

		/**
     	* The pop in or out
     	*/
		internal AnimDirection direction;
		
		/**
     	* The scale to pop out to.
     	*/
		public AnimationCurve scale;
	}
}
