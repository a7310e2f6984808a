using UnityEngine;
using System;


namespace Blaze
{
	[Serializable]
	public class Move : Effect<Move>
	{
		/**
     	* The position curve to follow
     	*/
		public AnimationCurve position;
		
		/**
		 * The delta to add to your current position to animate.
		 */
		internal Vector3 delta;
		
		/**
		 * The starting anchored position to use. Not applied if using the
		 * object's current position as the frame of reference.
		 */
		public Vector3 from;

		/**
     	* The duration of the effect
     	*/
		internal float duration;
		
		/**
		 * The destination anchored position to use. Not appliced if using the
		 * object's current position as the frame of reference.
		 */
		public Vector3 to;
		
		public FrameOfReference frameOfReference;
		
		public bool forever
		{
			get
			{
				return position.postWrapMode == WrapMode.Loop || position.postWrapMode == WrapMode.PingPong;
			}
		}
	}
}
