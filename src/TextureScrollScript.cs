using UnityEngine;

/// <summary>
/// Scrolls its renderer's main texture by ScrollVector per second.
/// </summary>
public class TextureScrollScript : MonoBehaviour
{
	public Vector2 ScrollVector;
	private Vector2 pOffset;

	void Update()
	{
		pOffset = pOffset + ScrollVector * Time.deltaTime;
		renderer.material.SetTextureOffset("_MainTex", pOffset);
	}
}
