/*
 * Drives a computer-controlled opponent. Each in-game frame it steers across the XZ plane toward a
 * target that GameManager picks, and it picks again when it hits a map edge or has chased one
 * target past a random time limit. It gains points on a random timer. By trigger contact it eats
 * tagged targets and any player whose score is not higher, growing through arrangeSize. reset runs
 * from Start and from GameManager.generateMap and gives it a fresh name, material, zero score and
 * target. Eating another opponent goes through GameManager.killMe, which puts a new opponent in
 * its place.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AIPlayer : Player
{
    /// <summary>
    /// Seconds spent chasing the current engagedTarget; getATarget sets it back to zero.
    /// </summary>
    private float durationOfEngagementForSameTarget = 0f;
    /// <summary>
    /// Chase limit in seconds; getATarget rerolls it to a whole number from 5 to 19, because the
    /// int overload of Random.Range excludes its upper bound.
    /// </summary>
    private float MAX_ALLOWED_TARGET_DURATION = 5f;
    /// <summary>
    /// Set to false only when this opponent eats another in OnTriggerEnter.
    /// </summary>
    private bool canBeKilled = true;

    // Start is called before the first frame update
    void Start()
    {
        // Set before reset, which calls arrangeSize.
        scaleFactor = 1.1f;

        reset();
    }

    public void reset()
    {
        passedTimeSinceScoreIncremet = 0;
        isMyPlayer = false;

        playerName = nameScript.instance.getRandomName(false);
        playerNameText.text = playerName;
        speed = 6f;
        score = 0;

        arrangeSize();

        outerCircleGo.GetComponent<MeshRenderer>().material = MaterialManager.instance.getRandomMaterial();

        getATarget();
    }

    // Update is called once per frame
    void Update()
    {
        // The mark set while eating another opponent only covers that physics step's callbacks.
        canBeKilled = true;

        if(GameManager.instance.gameState != GameStates.INGAME)
        {
            return;
        }

        passedTimeSinceScoreIncremet += Time.deltaTime;

        // The threshold is redrawn as a whole number from 2 to 10 on every frame, so the wait
        // between points varies instead of following a fixed period.
        if(passedTimeSinceScoreIncremet >= Random.Range(2,11) )
        {
            passedTimeSinceScoreIncremet = 0;

            AddPoint();
        }

        if (engagedTarget != null)
        {
            if (engagedTarget == GameManager.instance.myPlayer && GameManager.instance.gameState == GameStates.MENU)
            {
                getATarget();
                return;
            }

            durationOfEngagementForSameTarget += Time.deltaTime;

            // Only X and Z of the normalized 3D direction are kept, so a target above or below
            // this one gives less than speed units per second across the ground.
            transform.position += new Vector3((engagedTarget.transform.position - transform.position).normalized.x,0, (engagedTarget.transform.position - transform.position).normalized.z ) * Time.deltaTime * speed;

            // The bounds are tested one at a time; crossing one snaps the position back onto that
            // edge and picks a new target, so one edge is corrected per frame.
            if (transform.position.x >= GameManager.instance.mapDimensionMaxX)
            {
                transform.position = new Vector3(GameManager.instance.mapDimensionMaxX, transform.position.y, transform.position.z);
                getATarget();
            }
            else if (transform.position.z >= GameManager.instance.mapDimensionMaxZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, GameManager.instance.mapDimensionMaxZ);
                getATarget();
            }else if (transform.position.x <= GameManager.instance.mapDimensionMinX)
            {
                transform.position = new Vector3(GameManager.instance.mapDimensionMinX, transform.position.y, transform.position.z);
                getATarget();

            }
            else if(transform.position.z <= GameManager.instance.mapDimensionMinZ)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, GameManager.instance.mapDimensionMinZ);
                getATarget();
            }
            else if(durationOfEngagementForSameTarget >= MAX_ALLOWED_TARGET_DURATION)
            {
                getATarget();
            }
        }else
        {

        // Unity's == also treats a destroyed target as null, so this branch picks again.
        getATarget();
        }
    }

    /// <summary>
    /// Resets the chase timer and rolls a new limit, then passes this opponent to getARandomTarget,
    /// which uses it to skip itself and compare scores.
    /// </summary>
    public void getATarget()
    {
        engagedTarget = null;
        durationOfEngagementForSameTarget = 0;
        MAX_ALLOWED_TARGET_DURATION = Random.Range(5, 20);
        engagedTarget = GameManager.instance.getARandomTarget(this);
    }

    public void OnTriggerEnter(Collider collider)
    {
        // A tagged target is worth one point; aTargetRemoved retargets every opponent chasing it
        // before destroying it.
        if (collider.tag == "Target")
        {
            GameManager.instance.aTargetRemoved(collider.gameObject);
            score++;
            arrangeSize();

        }else if (collider.tag == "MyPlayer")
        {
            Player playerInTrigger = collider.gameObject.GetComponent<Player>();
            // Equal scores do not stop the eat, so on a tie the side whose callback runs first
            // wins.
            if(score < playerInTrigger.score)
            {
                return;
            }

            // Eating any player, the user's or another opponent, is worth two points.
            score += 2;
            arrangeSize();

                collider.gameObject.GetComponent<Player>().killMyPlayer();

        }else if (collider.tag == "AIPlayer")
        {
            AIPlayer aiPlayerInTrigger = collider.gameObject.GetComponent<AIPlayer>();
            if (score < aiPlayerInTrigger.score)
            {
                return;
            }

            // canBeKilled blocks a double kill when both opponents' triggers fire for the same
            // contact: the winner marks itself unkillable until its next Update, and a callback
            // that meets the mark only clears it.
            if (aiPlayerInTrigger.canBeKilled)
            {
                canBeKilled = false;

                score += 2;
                arrangeSize();

                aiPlayerInTrigger.killAI();
            }
            else
            {
                aiPlayerInTrigger.canBeKilled = true;
            }

        }

    }

    public void killAI()
    {
        // Removal and replacement are left to GameManager.killMe.
        GameManager.instance.killMe(this);
    }
}
