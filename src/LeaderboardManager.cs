/*
 * Once a second, LeaderboardManager copies the AI players and the local player into PlayerInfo
 * records, sorts them by descending score, works out the local player's rank and writes the top
 * five rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : System.IComparable<PlayerInfo>
{
    public string username;
    public int score;
    public bool isPlayer;

    public PlayerInfo() { }

    public PlayerInfo(string username, int score, bool isPlayer)
    {
        this.username = username;
        this.score = score;
        this.isPlayer = isPlayer;
    }

    public int CompareTo(PlayerInfo other)
    {
        // The reversed comparison puts higher scores first, so scores 30 and 50 sort as 50, 30.
        // List.Sort is not stable, so the order of tied scores is not fixed.
        return other.score.CompareTo(this.score);
    }
}

public class LeaderboardManager : MonoBehaviour
{
    public List<Text> player_RowText_List;
    public Text leaderList;
    public int playerRank = 0;
    public Text gameScore;
    private float updateTime = 1.0F;

    private void Start()
    {
        // Before the first refresh, the player is assumed to be in last place behind every AI.
        playerRank = GameManager.instance.AI_COUNT + 1;
    }

    public void Update()
    {
        updateTime -= Time.deltaTime;
        if (updateTime <= 0.0f)
        {
            // Resetting to a fixed 1 instead of adding to the remainder drops any overshoot from
            // the last frame.
            updateTime = 1.0F;
            List<Player> playerList = GameManager.instance.aiPlayerList;

            List<PlayerInfo> tempPlayerList = new List<PlayerInfo>();
            for (int i = 0; i < playerList.Count; i++)
            {

                tempPlayerList.Add(new PlayerInfo());
                tempPlayerList[i].username = playerList[i].playerName;
                tempPlayerList[i].score = playerList[i].score;
                tempPlayerList[i].isPlayer = false;
            }

            // The local player is added after all the AIs and flagged so it can be found after
            // sorting.
            tempPlayerList.Add(new PlayerInfo());
            tempPlayerList[tempPlayerList.Count - 1].username = GameManager.instance.myPlayer.playerName;
            tempPlayerList[tempPlayerList.Count - 1].score = GameManager.instance.myPlayer.score;
            tempPlayerList[tempPlayerList.Count - 1].isPlayer = true;

            tempPlayerList.Sort();
            // FindIndex is zero-based, so index 2 becomes rank 3.
            playerRank = tempPlayerList.FindIndex(p => p.isPlayer) + 1;

            // With fewer than five entries, no rows are updated. player_RowText_List needs at
            // least five entries.
            if (tempPlayerList.Count >= 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    if (tempPlayerList[i].isPlayer)
                    {
                        // The player's row is highlighted and shows no score.
                        player_RowText_List[i].text = (i + 1) + "- <color=#DE4D4EFF>" + tempPlayerList[i].username + "</color>";
                    }
                    else
                    {
                        player_RowText_List[i].text = (i + 1) + "- " + tempPlayerList[i].username + " " + tempPlayerList[i].score;
                    }
                }
            }
        }
    }
}
