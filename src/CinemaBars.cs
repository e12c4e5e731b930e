using UnityEngine;
using DG.Tweening;

/// <summary>
/// One letterbox bar (top or bottom) that slides in for cinematics.
/// </summary>
public class CinemaBars : MonoBehaviour
{
	/// <summary>
	/// Local y on screen and off screen.
	/// </summary>
	public float shownY;
	public float hiddenY;

	public void ShowCinemaBars(float t)
	{
		DOTween.Kill(transform);
		gameObject.SetActive(true);
		transform.DOLocalMoveY(shownY, t).SetEase(Ease.OutQuad);
	}

	public void HideCinemaBars(float t, float delay)
	{
		DOTween.Kill(transform);
		transform.DOLocalMoveY(hiddenY, t).SetEase(Ease.InQuad).SetDelay(delay)
			.OnComplete(() => gameObject.SetActive(false));
	}
}
