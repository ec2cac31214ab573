/*
 * Holds one player's score and kill count, registering itself in GameData.playerList on creation.
 * NewGame and RetryLevel both reset the equipped sword and shield, score, kills and the level's
 * new-highscore flag.
 */
using UnityEngine;

public class PlayerData : PlayerBaseData
{
    public PlayerScript playerScript;
    public int score;
    public int kills;

    public PlayerData(string aPlayerName)
        : base(aPlayerName)
    {
        GameData.playerList.Add(this);

        // Called after base construction and registration, so the base state is set first.
        SetKeyInput();
    }

    public void NewGame()
    {
        Debug.Log("PlayerData.cs - NewGame");
        GameData.rightHandEquip = "MeleeSwordBasic";
        GameData.leftHandEquip = "ShieldBasic";
        score = 0;
        kills = 0;  
        Scripts.levelScript.newHighscore = false;
    }

    public void RetryLevel()
    {
        Debug.Log("PlayerData.cs - RetryLevel");
        GameData.rightHandEquip = "MeleeSwordBasic";
        GameData.leftHandEquip = "ShieldBasic";
        score = 0;
        kills = 0;
        Scripts.levelScript.newHighscore = false;
    }

    public void NextLevel() 
    {
    }

    public void QuitLevel()
    {
    }
}
