using UnityEngine;

/// <summary>
/// Removes its object once time seconds have run out.
/// </summary>
public class AutoDestruct : MonoBehaviour
{
	public float time = 5f;

	void Update()
	{
		time -= Time.deltaTime;
		if (time <= 0)
		{
			Destroy(gameObject);
		}
	}
}
