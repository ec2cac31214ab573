// Stand-in for the QuavaBex web-portal stats SDK (CJAPI): a plain stand-in that prints one line for
// each thing it is asked to send.
using UnityEngine;

public class CJAPI : MonoBehaviour
{
	public class Stats
	{
		public void submit(string aStat, int aValue) { Debug.Log("CJAPI: stats.submit " + aStat + " = " + aValue); }
	}

	public Stats stats = new Stats();

	public void initialize(string aDeveloperKey, string aGameKey) { Debug.Log("CJAPI: initialize game " + aGameKey); }
}
