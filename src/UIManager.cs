using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public GameObject startBiggerVideoImage;
    public GameObject menuPanel;
    public GameObject inGamePanel;
    public GameObject gameOverPanel;
    public GameObject timeoutPanel;
    public Text timeText;
    public Text killText;
    public List<Text> rankingRowTextList;

    // How long GameManager.startGame's camera fly-in takes.
    private float CAMERA_FLY_IN_TIME = 2.9f;

    private void Awake()
    {
        instance = this;
    }

    public void startGame()
    {
        menuPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        timeoutPanel.SetActive(false);
        inGamePanel.SetActive(true);

        // The round starts once the camera has arrived.
        Invoke("flyInFinished", CAMERA_FLY_IN_TIME);
    }

    private void flyInFinished()
    {
        GameManager.instance.sessionStarted();
    }

    public void updateSessionInfo(int time, int kills)
    {
        timeText.text = time.ToString();
        killText.text = kills.ToString();
    }

    public void timeout(List<Player> sortedPlayers)
    {
        for (int i = 0; i < rankingRowTextList.Count && i < sortedPlayers.Count; i++)
        {
            rankingRowTextList[i].text = (i + 1) + "- " + sortedPlayers[i].playerName + " " + sortedPlayers[i].score;
        }

        showEndPanel(timeoutPanel);
    }

    public void gameOver()
    {
        showEndPanel(gameOverPanel);
    }

    // Both end screens offer an interstitial; closing it brings RateUs.
    private void showEndPanel(GameObject panel)
    {
        inGamePanel.SetActive(false);
        panel.SetActive(true);

        AdManager.instance.showAd();
    }
}
