using UnityEngine;

public class QuavaBex {

	//Replace these key with your key that you get from developer.quavabex.com.br
	private const string DEVELOPER_KEY = "YOUR_DEVELOPER_KEY";
	private const string GAME_KEY = "YOUR_GAME_KEY";
	
	private static CJAPI pCJAPI = null;
	public static void Initialize(){
		var obj = new GameObject("QuavaBex");
		pCJAPI = obj.AddComponent<CJAPI>();
		pCJAPI.initialize(DEVELOPER_KEY, GAME_KEY);
	}
	
	/// <summary>
	/// Throws NullReferenceException if Initialize has not run first, since pCJAPI starts null.
	/// </summary>
	public static void MedalComplete(string aMedalName){
		pCJAPI.stats.submit(aMedalName, 1);
	}
	
}
