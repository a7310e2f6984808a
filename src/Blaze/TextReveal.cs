using UnityEngine;
using System;

namespace Blaze
{
	[Serializable]
	public class TextReveal : Effect<TextReveal>
	{
		/**
     	* The original text that we'll show letter by letter
     	*/
		internal string text;
		
		/**
     	* Keep track of where words end so that we can replay the right number of
     	* blips
     	*/
		internal int[] wordEnds;
		
		/**
     	* The amount of time over which to reveal the text
     	*/
		public float duration;
	}
}
