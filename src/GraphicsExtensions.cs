/*
 * Changes only the alpha of a UI Graphic.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class GraphicsExtensions {
	
	public static void SetAlpha(this Graphic graphic, float alphaValue) {
		// Color is a struct, so the copy is written back.
		var color = graphic.color;
		color.a = alphaValue;
		graphic.color = color;
	}
	
}
