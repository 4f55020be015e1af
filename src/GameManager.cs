/*
 * Central singleton that spawns the opponents in Start, runs the timed session, resolves kills by
 * distance and hands opponents their targets. sessionStarted moves gameState to INGAME; timeout
 * and gameOver return it to MAINMENU, and only INGAME counts down and checks kills. aiPlayerList
 * and allPlayerList hold the same opponents, with the user's player added last to allPlayerList.
 * playerID is an opponent's index in aiPlayerList, or 100 for the user, which GivePointToPlayer
 * relies on. On timeout it ranks all players, shows the results and regenerates the map, resetting
 * every opponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public GameObject oldEnv;
    public GameObject environmentPrefab;
    public GameObject aiPlayerPrefab;
    public Transform fixedStartingPositionParentTransform;

    /// <summary>
    /// Start overwrites this with 6 before spawning.
    /// </summary>
    [HideInInspector]
    public int AI_COUNT = 30;
    public List<Player> aiPlayerList = new List<Player> ();
    public List<Player> allPlayerList = new List<Player>();
    /// <summary>
    /// World X and Z bounds, set in Start; spawns are drawn inside them and AIPlayer clamps to
    /// them.
    /// </summary>
    [HideInInspector]
    public int mapDimensionMinX;
    [HideInInspector]
    public int mapDimensionMaxX;
    [HideInInspector]
    public int mapDimensionMinZ;
    [HideInInspector]
    public int mapDimensionMaxZ;

    public GameStates gameState;
    public Player myPlayer;
    public static GameManager instance;
    /// <summary>
    /// Seconds left in the session; sessionStarted sets it from SESSION_TIME.
    /// </summary>
    private float sessionRemainingTime;
    private int sessionKillCount;
    private float SESSION_TIME = 60;

    private void Awake()
    {
        // Set in Awake so that Start methods, such as AIPlayer's call to getARandomTarget, can
        // already reach it.
        instance = this;

    }

    // Start is called before the first frame update
    void Start()
    {
        AI_COUNT = 6;
        gameState = GameStates.MAINMENU;
        mapDimensionMinX = -150;
        mapDimensionMaxX = 150;
        mapDimensionMinZ = -45;
        mapDimensionMaxZ = 230;

        Debug.Log(" $$$ AI_COUNT : " + AI_COUNT);
        for (int i = 0; i < AI_COUNT; i++)
        {
            // Integer overload of Random.Range, so spawn coordinates are whole numbers with the
            // maximum excluded.
            GameObject aiPlayer = Instantiate(aiPlayerPrefab, new Vector3(UnityEngine.Random.Range(mapDimensionMinX, mapDimensionMaxX), 0, UnityEngine.Random.Range(mapDimensionMinZ, mapDimensionMaxZ)), Quaternion.identity);
            aiPlayer.SetActive(true);
            aiPlayerList.Add(aiPlayer.GetComponent<AIPlayer>());
            // The ID equals the list index, which GivePointToPlayer uses to look the opponent up.
            aiPlayer.GetComponent<AIPlayer>().playerID = i;
        }

        allPlayerList.AddRange(aiPlayerList);
        // The user's player sits last; the comment in Update's pair loop depends on that order.
        allPlayerList.Add(myPlayer);

        myPlayer.playerID = 100;
    }

    public void GivePointToPlayer(int id)
    {
        // IDs that are neither 100 nor a valid index are ignored.
        if(id == 100)
        {
            myPlayer.AddPoint();
            return;
        }else if(id>=0 && id<  aiPlayerList.Count )
        {
            aiPlayerList[id].AddPoint();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(gameState == GameStates.INGAME)
        {
            sessionRemainingTime -= Time.deltaTime;
            // The cast truncates, so 0.7 seconds left shows as 0.
            UIManager.instance.updateSessionInfo((int)sessionRemainingTime, sessionKillCount);

            // After the switch to MAINMENU, the rest of this frame's kill check still runs.
            if (sessionRemainingTime <= 0)
            {
                gameState = GameStates.MAINMENU;

                timeout();
            }

            // Each unordered pair is checked once. The higher score kills if the distance is at
            // most its localScale.x / 150; for example, scale 300 reaches 2 units. Equal scores
            // never kill, and the return applies at most one kill per frame.
            for(int i = 0; i < allPlayerList.Count - 1; i++)
            {
                for(int j = i+1; j <allPlayerList.Count; j++)
                {
                    float distance = Vector3.Distance(allPlayerList[i].transform.position, allPlayerList[j].transform.position);

                    if(allPlayerList[i].score > allPlayerList[j].score && distance <= allPlayerList[i].transform.localScale.x / 150f )
                    {
                        allPlayerList[j].playerKilled();
                        return;
                    }
                    else if(allPlayerList[j].score > allPlayerList[i].score && distance <= allPlayerList[j].transform.localScale.x / 150f)
                    {
                        // The player stands last in allPlayerList, so only this branch can be its kill.
                        if (allPlayerList[j] == myPlayer) sessionKillCount++;
                        allPlayerList[i].playerKilled();
                        return;
                    }

                }
            }
        }
    }

    public void playerColorChanged()
    {
        myPlayer.changeColor();
    }

    public void continueClicked()
    {
        // The score is cleared before the player is moved to a random child of the
        // starting-position parent.
        myPlayer.score = 0;

        myPlayer.resetPosition(fixedStartingPositionParentTransform.GetChild(UnityEngine.Random.Range(0, fixedStartingPositionParentTransform.childCount)).position);
    }

    private void timeout()
    {
        List<Player> allPlayers = new List<Player>();
        allPlayers.AddRange(aiPlayerList);
        allPlayers.Add(myPlayer);

        // OrderByDescending is stable, so tied scores keep list order with opponents ahead of the
        // user.
        List<Player> allPlayersSorted = allPlayers.OrderByDescending(x => x.score).ToList();

        foreach (Player p in allPlayersSorted)
        {
            Debug.Log(" p.score : " + p.playerName + ", " + p.score);
        }

        UIManager.instance.timeout(allPlayersSorted);

        // Builds a new environment and resets every opponent for the next round.
        generateMap();

    }

    public void preparePlayer(bool isBig)
    {
       myPlayer.startPlayer(isBig);
    }

    public void sessionStarted()
    {
        sessionRemainingTime = SESSION_TIME;
        sessionKillCount = 0;

        gameState = GameStates.INGAME;
    }

    public void generateMap()
    {
        if (oldEnv != null)
        {
            Destroy(oldEnv);
        }

        // Destroy takes effect at the end of the frame, so the old environment briefly coexists
        // with the new one.
        oldEnv = Instantiate(environmentPrefab, new Vector3(15, 0, 6), Quaternion.identity);
        oldEnv.SetActive(true);

        foreach (Player aiPlayer in aiPlayerList)
        {
            aiPlayer.GetComponent<AIPlayer>().reset();
        }
    }

    public void startGame(bool isBig)
    {
        myPlayer.playerName = nameScript.instance.getPlayerName();

        myPlayer.resetScore(isBig);

        UIManager.instance.startGame();

        // The camera goal is above and behind the player, with extra height and distance from the
        // player; the camera starts high at 156.8 and tweens there over 2.9 seconds with DOTween.
        Vector3 camVector = new Vector3(myPlayer.transform.position.x, (15f + myPlayer.getCameraExtraYValue()), myPlayer.transform.position.z - 13.6f - myPlayer.getCameraExtraZValue() );

        Camera.main.transform.position = new Vector3(camVector.x, 156.8f, -100f );

        Camera.main.transform.DOMove(camVector, 2.9f, false);
    }

    public GameObject getARandomTarget(Player forWho)
    {
        // Whole number from 1 to 100.
        int ihtimal = UnityEngine.Random.Range(1, 101);
        
        if(gameState == GameStates.INGAME && ihtimal <= 0)
        {
            return myPlayer.gameObject;
        }
        else if (ihtimal <= 50)
        {

            List<Player> aiPlayers = new List<Player>();
            aiPlayers.AddRange(aiPlayerList);

            if (aiPlayers.Count>0)
            {
                // Shuffles by sorting on a fresh Guid per entry; the first opponent with a
                // strictly lower score than forWho is chosen.
                aiPlayers = aiPlayers.OrderBy(a=>Guid.NewGuid()).ToList();
                foreach (Player player in aiPlayers)
                {
                    if(player != forWho && forWho.score > player.score)
                    {
                        return player.gameObject;
                    }
                }
            }
        }

        // When the roll is above 50, or no opponent scores lower, one child of the four
        // environment containers is picked uniformly.
        List<GameObject> everyAvailableGameObject = new List<GameObject>();

        if (oldEnv != null)
        {
            GameEnvironment gameEnv = oldEnv.GetComponent<GameEnvironment>();
            foreach (Transform go in gameEnv.zemin.transform)
            {
                everyAvailableGameObject.Add(go.gameObject);
            }
            foreach (Transform go in gameEnv.cars.transform)
            {
                everyAvailableGameObject.Add(go.gameObject);
            }
            foreach (Transform go in gameEnv.probs.transform)
            {
                everyAvailableGameObject.Add(go.gameObject);
            }
            foreach (Transform go in gameEnv.buildings.transform)
            {
                everyAvailableGameObject.Add(go.gameObject);
            }

            return everyAvailableGameObject[UnityEngine.Random.Range(0, everyAvailableGameObject.Count)];
        }
        else
        {
            // With no environment spawned yet, opponents chase the user's player.
            return myPlayer.gameObject;
        }
    }

    public void aTargetRemoved(GameObject go)
    {
        foreach(Player forEveryAIPlayer in aiPlayerList.ToList())
        {
            if(forEveryAIPlayer.engagedTarget == go)
            {
                forEveryAIPlayer.engagedTarget = null;
                forEveryAIPlayer.GetComponent<AIPlayer>().getATarget();
            }
        }

        Destroy(go);
    }

    public void killMe(AIPlayer aiPlayer)
    {
        int index = aiPlayerList.IndexOf(aiPlayer);

        // Two opponents eating the same one in one step call this twice; the second finds it
        // already replaced.
        if (index < 0)
        {
            return;
        }

        Destroy(aiPlayer.gameObject);

        // The replacement takes the eaten opponent's slot in both lists and its playerID, so IDs
        // stay the indexes that GivePointToPlayer reads.
        GameObject aiPlayerNew = Instantiate(aiPlayerPrefab, new Vector3(UnityEngine.Random.Range(mapDimensionMinX, mapDimensionMaxX), 0, UnityEngine.Random.Range(mapDimensionMinZ, mapDimensionMaxZ)), Quaternion.identity);
        aiPlayerNew.SetActive(true);
        aiPlayerList[index] = aiPlayerNew.GetComponent<AIPlayer>();
        aiPlayerList[index].playerID = aiPlayer.playerID;
        // The matching allPlayerList slot is replaced too, so Update's pair check sees the new
        // opponent.
        allPlayerList[allPlayerList.IndexOf(aiPlayer)] = aiPlayerList[index];
    }

    public void gameOver()
    {
        gameState = GameStates.MAINMENU;

        // Opponents chasing the user's player get new targets when the game ends.
        foreach (Player aiPlayer in aiPlayerList.ToList())
        {
            if (aiPlayer.engagedTarget == myPlayer.gameObject)
            {
                aiPlayer.engagedTarget = null;
                aiPlayer.GetComponent<AIPlayer>().getATarget();
            }
        }

        UIManager.instance.gameOver();
    }
}
