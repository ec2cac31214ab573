using UnityEngine;

/// <summary>
/// Loads the game's assets from Resources by bundle and path.
/// </summary>
public static class Loader
{
	/// <summary>
	/// Puts a copy of the prefab at "bundle/path" into the scene; the copy is named "name(Clone)".
	/// </summary>
	public static GameObject LoadGameObject(string aBundle, string aPath)
	{
		Object tPrefab = Resources.Load(aBundle + "/" + aPath, typeof(GameObject));
		if (tPrefab == null)
		{
			Debug.LogError("Loader: no prefab at " + aBundle + "/" + aPath);
			return null;
		}
		return (GameObject)Object.Instantiate(tPrefab);
	}

	/// <summary>
	/// Answers the shared material itself; callers copy it where they need their own.
	/// </summary>
	public static Material LoadMaterial(string aBundle, string aPath)
	{
		return (Material)Resources.Load(aBundle + "/" + aPath, typeof(Material));
	}
}
