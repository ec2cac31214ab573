// Stand-in for the NGUI interface library's tweens: UITweener with TweenAlpha and TweenScale. Like
// NGUI they run on unscaled time while enabled, and send callWhenFinished to eventReceiver at the end.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float pFactor;
	int pDirection = 1;

	protected abstract void OnUpdate(float aFactor);

	public void Reset()
	{
		pFactor = pDirection > 0 ? 0 : 1;
		OnUpdate(pFactor);
	}

	public void Play(bool aForward)
	{
		pDirection = aForward ? 1 : -1;
		enabled = true;
	}

	void Update()
	{
		pFactor += pDirection * (duration > 0 ? Time.unscaledDeltaTime / duration : 1);
		bool tDone = pFactor >= 1 || pFactor <= 0;
		pFactor = Mathf.Clamp01(pFactor);
		OnUpdate(pFactor);
		if (!tDone) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;
	protected override void OnUpdate(float aFactor)
	{
		foreach (UIWidget tWidget in GetComponentsInChildren<UIWidget>()) tWidget.alpha = Mathf.Lerp(from, to, aFactor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	protected override void OnUpdate(float aFactor) { transform.localScale = Vector3.Lerp(from, to, aFactor); }
}
