using UnityEngine;
using UnityEngine.UI;

public class SetTextPivot : MonoBehaviour

{

	// Use this for initialization

	void Start () {

		
		
		text = GetComponent<Text> ();
		
		
		
		rectTransform = GetComponent<RectTransform> ();
		
		if (rectTransform != null)

		{
			
			originalPosition = rectTransform.anchoredPosition;

		}
	}
	
	// Update is called once per frame

	void Update () {

		if(text!=null && rectTransform!=null){

			float textSize = GetTextSize();
			float xOffset = textSize * xPivotPercentage / 100f;
			
			// Set the pivot
			rectTransform.pivot = new Vector2(xOffset / rectTransform.sizeDelta.x, rectTransform.pivot.y);
			
			// Update the position
			rectTransform.anchoredPosition = originalPosition + new Vector2(xOffset, 0f);

		}

	} 



	private float GetTextSize() {
		
		// The total width of all the font characters
		float len = 0f;
		
		// To calculate length, loop through each character
		char[] tArr = text.text.ToCharArray();

		for (int i = 0; i < tArr.Length; ++i) {

			CharacterInfo ch;
			if (text.font.GetCharacterInfo(tArr[i], out ch, text.font.fontSize, text.fontStyle)) 
			{
				len += ch.advance;
			}
		}
		return len * text.fontSize / text.font.fontSize;
	}


	Text text;
	RectTransform rectTransform;
	Vector2 originalPosition;
	public float xPivotPercentage = 50f;
}
