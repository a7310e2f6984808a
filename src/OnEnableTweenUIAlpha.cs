/*
 * On each enable, fades this object's Graphic, or its CanvasGroup when lookForCanvasGroup is set,
 * to a target alpha with a DOTween tween using the configured curve, loops and delay, optionally
 * setting a start alpha first. The components are found once in Awake. Disabling kills the tween,
 * and autoDisable turns the component off when the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OnEnableTweenUIAlpha : MonoBehaviour {

	public float alphaTarget;
	private Graphic graphic;
	private CanvasGroup canvasGroup;
	public float duration;
	public float delay;
	public AnimationCurve curve;
	public bool setAlphaOnStart;
	public float alphaOnStart;
	public int loops = 1;
	public LoopType loopType = LoopType.Yoyo;
	public bool autoDisable = true;
	public bool lookForCanvasGroup;
	public bool alphaValueOnScaleOf256;
	private Tweener tweener;

	void Awake(){
		graphic = GetComponent<Graphic>();
		canvasGroup = GetComponent<CanvasGroup>();
	}

	private float GetAlpha{
		get{
			// The 256 scale maps 128 to 0.5, while 255 gives about 0.996 rather than 1.
			return alphaValueOnScaleOf256 ? alphaTarget / 256 : alphaTarget;
		}
	}

	private float GetAlphaOnStart{
		get{
			return alphaValueOnScaleOf256 ? alphaOnStart / 256 : alphaOnStart;
		}
	}

	void OnEnable(){
		if(graphic != null && !lookForCanvasGroup){
			if(setAlphaOnStart) graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, GetAlphaOnStart);
			tweener = graphic.DOFade(GetAlpha, duration).OnComplete(() => {
				// OnComplete fires after all loops, so with loops at -1 the component never turns
				// itself off.
				if(autoDisable) enabled = false;
			}).SetEase(curve).SetLoops(loops, loopType).SetDelay(delay);
		}else if(canvasGroup != null && lookForCanvasGroup){
			if(setAlphaOnStart) canvasGroup.alpha = GetAlphaOnStart;
			tweener = canvasGroup.DOFade(GetAlpha, duration).OnComplete(() => {
				if(autoDisable) enabled = false;
			}).SetEase(curve).SetLoops(loops, loopType).SetDelay(delay);
		}else if(autoDisable){
			enabled = false;
		}
	}

	void OnDisable(){
		if(tweener != null) tweener.Kill();
	}

}
