using UnityEngine;

/// <summary>
/// Game-over panel component; it holds wave and score label slots.
/// </summary>
public class GameOverPanel : MonoBehaviour {
	UILabel waveLabel;
	UILabel scoreLabel;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
