using System;
using UnityEngine;
using DG.Tweening;

// The crystal shown when a card is opened: it appears, shakes open on a touch to reveal its card, then flies out
public class CrystalReward : MonoBehaviour {

	public float appearDuration = 0.5f;
	public float shakeDuration = 0.5f;
	public float shakeStrength = 0.2f;
	public int shakeVibrato = 10;
	public float revealDuration = 0.5f;
	public float moveOutDuration = 0.5f;
	public float moveOutDistance = 10f;

	Transform rootShake;
	Transform cardImage;
	Vector3 cardScale;
	Action onDone;
	bool touchable;

	public void InitCrystal(Texture2D art, Color glow, Action onDone) {
		this.onDone = onDone;
		rootShake = transform.Find("RootShake");
		cardImage = transform.Find("RootShake/CardImage");
		cardImage.GetComponent<Renderer>().material.mainTexture = art;
		transform.Find("RootShake/Glow").GetComponent<Renderer>().material.color = glow;

		// the card stays hidden in the crystal until it is opened
		cardScale = cardImage.localScale;
		cardImage.localScale = Vector3.zero;

		Vector3 scale = transform.localScale;
		transform.localScale = Vector3.zero;
		transform.DOScale(scale, appearDuration).SetEase(Ease.OutSine);
	}

	public void CanBeTouchable() {
		touchable = true;
	}

	void OnMouseDown() {
		if (!touchable)
			return;
		touchable = false;
		rootShake.DOShakePosition(shakeDuration, shakeStrength, shakeVibrato, 90, false)
			.OnComplete(() => {
				cardImage.DOScale(cardScale, revealDuration).SetEase(Ease.OutSine)
					.OnComplete(() => onDone());
			});
	}

	// the next crystal comes from the top, so this one leaves upwards; the last one leaves downwards
	public void MoveCrystalOutAndDestroyIt(bool isLast) {
		touchable = false;
		Vector3 direction = isLast ? Vector3.down : Vector3.up;
		transform.DOLocalMove(transform.localPosition + direction * moveOutDistance, moveOutDuration)
			.SetEase(Ease.InOutSine)
			.OnComplete(() => Destroy(gameObject));
	}
}
