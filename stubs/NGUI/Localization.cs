// Stand-in for the NGUI interface library's Localization: currentLanguage loads
// Resources/<language>.txt ("key = value" lines); Get answers the key itself when it has no value.
// The first instance keeps itself across scene loads.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization sInstance;
	string pLanguage;
	Dictionary<string, string> pValues = new Dictionary<string, string>();

	void Awake()
	{
		if (sInstance != null && sInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		sInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	public string currentLanguage
	{
		get { return pLanguage; }
		set
		{
			pLanguage = value;
			pValues.Clear();
			TextAsset tAsset = Resources.Load(value, typeof(TextAsset)) as TextAsset;
			if (tAsset == null) return;
			foreach (string tLine in tAsset.text.Split('\n'))
			{
				int tEquals = tLine.IndexOf('=');
				if (tEquals > 0) pValues[tLine.Substring(0, tEquals).Trim()] = tLine.Substring(tEquals + 1).Trim();
			}
		}
	}

	public string Get(string aKey)
	{
		string tValue;
		return pValues.TryGetValue(aKey, out tValue) ? tValue : aKey;
	}
}
