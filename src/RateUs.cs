using UnityEngine;

public class RateUs : MonoBehaviour
{
    public static RateUs instance;
    public GameObject rateUsPanel;

    private void Awake()
    {
        instance = this;
    }

    public void GameOver()
    {
        rateUsPanel.SetActive(true);
    }
}
