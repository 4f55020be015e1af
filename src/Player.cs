using TMPro;
using UnityEngine;

/// <summary>
/// The hole. The user's hole moves by the Horizontal and Vertical axes; AIPlayer steers its own.
/// </summary>
public class Player : MonoBehaviour
{
    public int playerID;
    public string playerName;
    public TextMeshPro playerNameText;
    public int score;
    public float speed;
    public bool isMyPlayer;
    public GameObject engagedTarget;
    public GameObject outerCircleGo;
    public float scaleFactor;
    public float passedTimeSinceScoreIncremet;

    // The score a round started through the rewarded video begins with.
    private int BIG_START_SCORE = 10;

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.gameState != GameStates.INGAME)
        {
            return;
        }

        GameManager gm = GameManager.instance;
        Vector3 position = transform.position + new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed * Time.deltaTime;
        transform.position = new Vector3(System.Math.Clamp(position.x, gm.mapDimensionMinX, gm.mapDimensionMaxX), position.y, System.Math.Clamp(position.z, gm.mapDimensionMinZ, gm.mapDimensionMaxZ));

        // The camera keeps the offset that GameManager.startGame flies it to.
        Camera.main.transform.position = new Vector3(transform.position.x, 15f + getCameraExtraYValue(), transform.position.z - 13.6f - getCameraExtraZValue());
    }

    // The radius in world units: 1 at score 0; GameManager's reach reads it as localScale.x / 150.
    private float radius()
    {
        return transform.localScale.x / 150f;
    }

    public void arrangeSize()
    {
        float size = 150f * (1f + score * scaleFactor / 10f);
        transform.localScale = new Vector3(size, size, size);
    }

    public void AddPoint()
    {
        score++;
        arrangeSize();
    }

    public float GetAreaOfCircle()
    {
        return (float)System.Math.PI * radius() * radius();
    }

    // The camera rises and backs off as the hole grows, 0 at score 0.
    public float getCameraExtraYValue()
    {
        return (radius() - 1f) * 15f;
    }

    public float getCameraExtraZValue()
    {
        return (radius() - 1f) * 13.6f;
    }

    public void resetScore(bool isBig)
    {
        score = isBig ? BIG_START_SCORE : 0;
        arrangeSize();
        playerNameText.text = playerName;
    }

    public void startPlayer(bool isBig)
    {
        resetScore(isBig);
    }

    public void resetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void changeColor()
    {
        outerCircleGo.GetComponent<MeshRenderer>().material = MaterialManager.instance.getRandomMaterial();
    }

    public void playerKilled()
    {
        if (isMyPlayer)
        {
            killMyPlayer();
        }
        else
        {
            GetComponent<AIPlayer>().killAI();
        }
    }

    public void killMyPlayer()
    {
        GameManager.instance.gameOver();
    }
}
