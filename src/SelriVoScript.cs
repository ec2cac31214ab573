/*
 * Reports achievement unlocks to a web stats server over HTTP GET and retries failed reports.
 * Initialize creates a persistent handler object, which calls the page's SendUnityStartInfo
 * function on Start. The WebCall methods store the development flag, user id and token, which must
 * be set before any request is built. SendAchievement starts one WWW request per achievement slot,
 * and Update polls those requests, parses the JSON reply and resends when the reply lacks a true
 * status.success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class SelriVoScript : MonoBehaviour {

	private static SelriVoScript pSelriVoScript = null;
	public static void Initialize(){
		var obj = new GameObject("SelriVoHandler");
		pSelriVoScript = obj.AddComponent<SelriVoScript>();
		DontDestroyOnLoad(obj);
	}
	
	/// <summary>
	/// Does nothing until Initialize has run; otherwise hands off to the single handler instance.
	/// </summary>
	public static void SendAchievement(int anAchievementNum){
		if(pSelriVoScript != null)
			pSelriVoScript.SendAchievementScript(anAchievementNum);
	}
	
	// Use this for initialization
	void Start () {
		CallToJavaScript();	
	}
	
	const string enAPIKEY_Development = "YOUR_DEVELOPMENT_API_KEY";
	const string enAPIKEY_Production = "YOUR_PRODUCTION_API_KEY";
	bool pIsDevelopment = false;
	string pUser_id = "";
	string pUser_token = "";
	
	UnityEngine.WWW[] pCommAchievements = null;
	const int enMAXSEND = 3;
	const int enACHIEVEMENT_COUNT = 11;
	int[] pCommAchievementsResend = null;
	void CallToJavaScript(){
		Application.ExternalCall("SendUnityStartInfo");
	}
	public void WebCall_is_development( string anIsDevelopment ){
		// Only "1" or any casing of "true" selects the development key; a null value would throw
		// in ToLower.
		this.pIsDevelopment = (anIsDevelopment == "1" || anIsDevelopment.ToLower() == "true");
	}
	public void WebCall_user_id( string anUserID ){
		this.pUser_id = anUserID;
	}
	public void WebCall_user_token( string anUserToken ){
		this.pUser_token = anUserToken;
	}
	
	/// <summary>
	/// Arrays are built on first use with one slot per achievement, so anAchievementNum must be 0
	/// to 10. Each achievement gets three attempts in total, and an attempt is used up even when
	/// the call returns early for a missing user id or token.
	/// </summary>
	void SendAchievementScript(int anAchievementNum){
		if(this.pCommAchievements == null){
			this.pCommAchievements = new UnityEngine.WWW[enACHIEVEMENT_COUNT];
			this.pCommAchievementsResend = new int[enACHIEVEMENT_COUNT];
			for(int i=0; i < enACHIEVEMENT_COUNT; i++){
				this.pCommAchievements[i] = null;
				this.pCommAchievementsResend[i] = enMAXSEND;
			}
		}
		
		if(this.pCommAchievementsResend[anAchievementNum] == 0)return;
		this.pCommAchievementsResend[anAchievementNum]--;
		
		
		if(this.pUser_id.Length == 0){
			Debug.LogError("No user_id set!");
			return;
		}
		if(this.pUser_token.Length == 0){
			Debug.LogError("No pUser_token set!");
			return;
		}
		
		string url;
		
		if(this.pIsDevelopment){
			url = Data.Shared["Settings"].d["SelriVoServer"].s+"/lechuck/server/stat/unlock_achievement_"+anAchievementNum+"/put/?api_key="+Uri.EscapeDataString(enAPIKEY_Development)+"&user_token="+Uri.EscapeDataString(this.pUser_token)+"&user_id="+Uri.EscapeDataString(this.pUser_id)+"&value=1";
		}else{
			url = Data.Shared["Settings"].d["SelriVoServer"].s+"/lechuck/server/stat/unlock_achievement_"+anAchievementNum+"/put/?api_key="+Uri.EscapeDataString(enAPIKEY_Production)+"&user_token="+Uri.EscapeDataString(this.pUser_token)+"&user_id="+Uri.EscapeDataString(this.pUser_id)+"&value=1";
		}
		// A new request overwrites the slot, so only the latest request per achievement is polled.
		this.pCommAchievements[anAchievementNum] = new UnityEngine.WWW( url );
	}
	
	

	// Update is called once per frame
	void Update () {
		if(this.pCommAchievements == null)return;
		bool success;
		
		Dictionary<string, object> data;
		for(int i=0; i < enACHIEVEMENT_COUNT; i++){
			if(this.pCommAchievements[i] != null && this.pCommAchievements[i].isDone){
				
				success = false;
				
				if(this.pCommAchievements[i].error != null) {
					Debug.LogWarning("SelriVoScript::Error in sending achievement: "+this.pCommAchievements[i].error);
				} else {
					
					// parse json result
					data = Json.Deserialize(this.pCommAchievements[i].text) as Dictionary<string, object>;
					
					if(data == null || data.Count < 1) {
						Debug.LogWarning("SelriVoScript::Error No JSON dictionary!");
					} else if(data.ContainsKey("status")){
						Dictionary<string, object> status = data["status"] as Dictionary<string, object>;
						if(status ==null || status.Count < 1) {
							Debug.LogWarning("SelriVoScript::Error No JSON dictionary within status!");
						} else if(status.ContainsKey("success")){
							success = System.Convert.ToBoolean( status["success"] );
						}else{
							Debug.LogWarning("SelriVoScript::Error No success key found!");
						}
					}else{
						Debug.LogWarning("SelriVoScript::Error No status key found!");
					}					
				}
				
				// The slot is cleared before the resend because SendAchievement stores its new
				// request in the same slot; clearing afterwards would drop that request.
				this.pCommAchievements[i] = null;
				if(!success){
					SendAchievement(i);
				}
				
			}
		}
		
	}
}
