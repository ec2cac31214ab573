using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Sets the layer of the object and of every object below it.
	/// </summary>
	public static void SetLayerRecursively(this GameObject aGameObject, int aLayer)
	{
		aGameObject.layer = aLayer;
		foreach (Transform tChild in aGameObject.transform)
		{
			tChild.gameObject.SetLayerRecursively(aLayer);
		}
	}
}
