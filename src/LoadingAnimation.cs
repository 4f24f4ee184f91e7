/*
 * Scales its object up to 1.2 over 0.5 s, easing out exponentially.
 */
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
	public void Animation()
	{
		LeanTween.scale(base.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutExpo);
	}
}
