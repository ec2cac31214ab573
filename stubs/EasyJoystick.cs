// Stand-in for the on-screen joystick (EasyJoystick): the host sets the touch; JoystickAxis is the
// touch clamped to length 1 while the joystick is enabled.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public bool enable = true;
	public Vector2 JoystickTouch;

	public Vector2 JoystickAxis
	{
		get
		{
			if (!enable || !enabled) return new Vector2(0, 0);
			float tLength = JoystickTouch.magnitude;
			return tLength > 1 ? JoystickTouch * (1 / tLength) : JoystickTouch;
		}
	}
}
