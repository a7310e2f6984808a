using System;
using UnityEngine;

namespace Blaze
{
	[Serializable]
	public class NumberIncrement : Effect<NumberIncrement>
	{
		/**
     	* The starting value to show (before incrementing)
     	*/
		internal int from;
		
		/**
     	* The number we will increment to
     	*/
		internal int to;

		/**
     	* The amount of time over which to increment the number
     	*/
		public float duration;
	}
}
