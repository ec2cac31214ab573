/*
 * Steps a texture's vertical offset through four frames, one every quarter second.
 */
using UnityEngine;

public class CrowdScrollScript : MonoBehaviour 
{
	public float tTime = 0;
	public float scrollSpeed = 0.25f;
	public int tIndex = 1;
	
	// Update is called once per frame
	void Update () 
	{
		tTime += Time.deltaTime;
		if(tTime > 0.25f)
		{
			tIndex++;
			tTime = 0;
			if(tIndex > 4)
			{
				tIndex = 1;
			}
		}
		// Index 1..4 gives offsets 0.25, 0.5, 0.75 and 1.0.
		float TV = tIndex * 0.25f;
		renderer.material.SetTextureOffset ("_MainTex", new Vector2(0, TV));
	}
}
