// Stand-in for the Miniclip web-portal SDK (sign-in, leaderboards, awards): a plain stand-in that
// prints one line for each thing it is asked to send or show.
using UnityEngine;

namespace com.miniclip
{
	public class UserDetails { }
}

public class MiniclipManager : MonoBehaviour
{
	public void LogIn() { Debug.Log("MiniclipManager: log in"); }
	public void GetUser() { Debug.Log("MiniclipManager: get user"); }
	public void submitScore(int aScore, uint aLeaderboardId, string aKey) { Debug.Log("MiniclipManager: submit score " + aScore + " to leaderboard " + aLeaderboardId + " (" + aKey + ")"); }
	public void ToLeaderboards(uint aLeaderboardId, string aKey) { Debug.Log("MiniclipManager: show leaderboard " + aLeaderboardId + " (" + aKey + ")"); }
	public void giveSilentAward(uint aAwardId) { Debug.Log("MiniclipManager: silent award " + aAwardId); }
}
