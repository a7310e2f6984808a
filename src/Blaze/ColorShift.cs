using UnityEngine;
using System;


namespace Blaze
{
	[Serializable]
	public class ColorShift : Effect<ColorShift>
	{
		/**
		 * The color to shift to.
		 */
		public AnimationCurve color;
		
		/**
		 * The from color.
		 */
		public Color from;
		
		/**
		 * The to color.
		 */
		public Color to;
		
		/**
		 * The shift in or out
     	*/
		internal AnimDirection direction;
		
		internal float duration;
	}
}
