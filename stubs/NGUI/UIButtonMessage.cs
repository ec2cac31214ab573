// Stand-in for the NGUI interface library's UIButtonMessage: on a click, or a press as its trigger
// says, it sends functionName with its own GameObject to the target, itself when target is null.
using AnimationOrTween;
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool aPressed)
	{
		if (trigger == Trigger.OnPress || (aPressed && trigger == Trigger.OnPressTrue) || (!aPressed && trigger == Trigger.OnPressFalse)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		(target == null ? gameObject : target).SendMessage(functionName, gameObject);
	}
}
