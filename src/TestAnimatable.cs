/*
 * Button handlers that flip a flag on each click to alternate paired effects on a game object. The
 * sequence handler saves the object's color and position once, chains delayed effects, and
 * restores the saved state from the fade's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Blaze;

public class TestAnimatable : MonoBehaviour
{
	/// <summary>
	/// Each flag belongs to this component, so it is shared by whatever object is passed in.
	/// </summary>
	bool pop        = false;
	bool fade       = false;
	bool color      = false;
	bool glow       = false;
	bool pulsate    = false;
	bool saved      = false;
	Color savedColor;
	Vector3 savedPosition;
	bool move       = false;
	Vector3 offset = new Vector3(-300, -50);

	Vector3? originalPosition = null;
	
	public void OnPop(GameObject gameObject)
	{
		pop = !pop;

		if (pop)
		{
			gameObject.PopOut();
		}
		else
		{
			gameObject.PopIn();
		}
	}

	public void OnFade(GameObject gameObject)
	{
		fade = !fade;

		if (fade)
		{
			gameObject.FadeOut();
		}
		else
		{
			gameObject.FadeIn();
		}
	}

	public void OnColor(GameObject gameObject)
	{
		color = !color;

		if (color)
		{
			gameObject.ColorOut();
		}
		else
		{
			gameObject.ColorIn();
		}
	}

	public void OnGlow(GameObject gameObject)
	{
		glow = !glow;

		if (glow)
		{
			gameObject.Glow();
		}
		else
		{
			gameObject.StopGlow();
		}
	}

	public void OnPulsate(GameObject gameObject)
	{
		pulsate = !pulsate;

		if (pulsate)
		{
			gameObject.Pulsate();
		}
		else
		{
			gameObject.StopPulsate();
		}
	}

	public void OnSequence(GameObject gameObject)
	{
		// Saving only on the first call keeps the starting state rather than one left mid-way by
		// an earlier run.
		if (!saved) {
			saved = true;
			savedColor = gameObject.GetComponent<Image>().color;
			savedPosition = gameObject.transform.localPosition;
		}

		gameObject.PopIn();

		// Each effect gets its own delay: move 0.5, color 1.0, and fade 2.5 with the reset
		// callback.
		gameObject.Move(savedPosition + new Vector3(100, 0, 0)).Delay(0.5f);
		gameObject.FadeOut().Delay(2.5f).Callback(() => { ResetSequence(gameObject); });
		gameObject.ColorIn().Delay(1.0f);
	}

	void ResetSequence(GameObject gameObject) {
		gameObject.GetComponent<Image>().color = savedColor;
		gameObject.transform.localPosition = savedPosition;
		gameObject.transform.localScale = Vector3.one;
	}

	public void OnMove(GameObject gameObject)
	{
		// Captures the position on first use, so the moves toggle between it and it plus (-300,
		// -50) instead of drifting.
		if (originalPosition == null) {
			originalPosition = gameObject.transform.localPosition;
		}
		move = !move;

		if (move)
		{
			gameObject.Move((Vector3) originalPosition + offset);
		}
		else
		{
			gameObject.Move((Vector3) originalPosition);
		}
	}

	public void OnTextReveal(Text text)
	{
		text.RevealText();
	}

	public void OnNumberIncrement(Text text)
	{
		 text.IncrementNumber(0, 1000);
	}
}
