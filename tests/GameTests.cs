/*
 * Integration tests that drive the game scene frame by frame through the GameManager singleton and
 * check players, scores, object layers, map rebuilds and UI panels. The constructor reloads the
 * scene and runs one frame before each test. The frames helper advances simulated time, and
 * startRound starts a round and waits out its countdown. Tests push input through Input.axes,
 * reposition players and objects directly, then step frames and assert. The assembly attribute
 * runs tests one at a time because they share static singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scene and runs its first frame, after which the identity check has
// asked to quit; the tests go on stepping frames behind it.
public class GameTests
{
    /// <summary>
    /// Read on every access, so each test sees the instance created by its own Scene.Load rather
    /// than one cached from an earlier test.
    /// </summary>
    static GameManager gm => GameManager.instance;
    /// <summary>
    /// Resolved through oldEnv each time, so after a round rebuilds the map this returns the new
    /// environment, not the destroyed one.
    /// </summary>
    static GameEnvironment map => gm.oldEnv.GetComponent<GameEnvironment>();

    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from a freshly loaded scene that
    /// has already run one frame.
    /// </summary>
    public GameTests()
    {
        Scene.Load();
        Engine.Frame();
    }

    /// <summary>
    /// Counts simulated time in Time.deltaTime steps and stops once it reaches seconds; with a 0.02
    /// step, frames(3) runs 150 frames.
    /// </summary>
    static void frames(float seconds)
    {
        for (float t = 0; t < seconds; t += Time.deltaTime) Engine.Frame();
    }

    static void startRound()
    {
        gm.startGame(false);
        // Three seconds covers the countdown; the round test shows the state is still MAINMENU at
        // 2.7 s and INGAME by 3 s.
        frames(3);
    }

    /// <summary>
    /// Drops the height so a hole can be placed on an object's ground spot; players are expected to
    /// stay at y 0.
    /// </summary>
    static Vector3 flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    /// <summary>
    /// The object's name carries a player id; a numeric name credits that player one point, and any
    /// other name credits no one.
    /// </summary>
    static void dropIntoGivePoint(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Collider>();
        go.transform.position = new Vector3(0, -80, 90);
    }

    [Fact]
    public void StartSpawnsSixOpponentsInsideTheMapAndTheIdentityCheckQuits()
    {
        Assert.Equal(Enumerable.Range(0, 6), gm.aiPlayerList.Select(p => p.playerID));
        Assert.All(gm.aiPlayerList, p => Assert.InRange(p.transform.position.x, gm.mapDimensionMinX, gm.mapDimensionMaxX));
        Assert.All(gm.aiPlayerList, p => Assert.InRange(p.transform.position.z, gm.mapDimensionMinZ, gm.mapDimensionMaxZ));
        Assert.Equal(100, gm.myPlayer.playerID);
        // allPlayerList is the opponent list in order followed by the player.
        Assert.Equal(gm.aiPlayerList.Append(gm.myPlayer), gm.allPlayerList);
        Assert.Equal(GameStates.MAINMENU, gm.gameState);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ARoundFliesInCountsDownThenRanksAndRebuildsTheMap()
    {
        GameObject firstMap = gm.oldEnv;
        gm.startGame(false);
        frames(2.7f);
        Assert.Equal(GameStates.MAINMENU, gm.gameState);
        frames(0.3f);
        Assert.Equal(GameStates.INGAME, gm.gameState);
        Assert.True(UIManager.instance.inGamePanel.activeSelf);
        // Holding right and back for ten seconds drives the player into the minimum-z edge, where
        // its z is clamped.
        Input.axes["Horizontal"] = 1;
        Input.axes["Vertical"] = -1;
        frames(10);
        Input.axes.Clear();
        // About ten seconds of round time have passed, so the timer shows 48 to 50.
        Assert.InRange(int.Parse(UIManager.instance.timeText.text), 48, 50);
        Vector3 hole = gm.myPlayer.transform.position;
        Assert.Equal((80, 0, gm.mapDimensionMinZ), (System.MathF.Round(hole.x), hole.y, hole.z));
        // The camera follows 15 above and 13.6 behind the hole.
        Assert.Equal(new Vector3(hole.x, 15, hole.z - 13.6f), Camera.main.transform.position);

        // Runs past the remaining round time so the round ends.
        frames(50.5f);
        Assert.Equal(GameStates.MAINMENU, gm.gameState);
        Assert.True(UIManager.instance.timeoutPanel.activeSelf);
        // Each ranking row ends with its score after the last space; the rows must be sorted high
        // to low.
        int[] ranked = UIManager.instance.rankingRowTextList.Select(t => int.Parse(t.text.Split(' ').Last())).ToArray();
        Assert.Equal(ranked.OrderByDescending(s => s), ranked);
        Assert.True(ranked[0] > 0);
        // Unity's overloaded == reports the destroyed first map as null; a fresh map with five
        // cars replaces it.
        Assert.True(firstMap == null);
        Assert.Equal(5, map.cars.transform.childCount);
        Assert.All(gm.aiPlayerList, p => Assert.Equal(0, p.score));
    }

    [Fact]
    public void OpponentsSteerFlatStayInsideTheMapSwallowTargetsAndGainPointsOverTime()
    {
        startRound();
        Player ai = gm.aiPlayerList[0];
        GameObject far = new GameObject("Far");
        far.transform.position = new Vector3(400, 0, 0);
        ai.transform.position = new Vector3(100, 0, 0);
        ai.engagedTarget = far;
        Engine.Frame();
        // Steering toward a distant target moves an opponent 6 units per second along the flat
        // line.
        Assert.Equal(100 + 6 * Time.deltaTime, ai.transform.position.x, 3);
        Assert.Equal(0, ai.transform.position.y);

        // One frame from the edge, the opponent is clamped exactly onto mapDimensionMaxX and drops
        // the far target.
        ai.transform.position = new Vector3(gm.mapDimensionMaxX - 0.1f, 0, 0);
        Engine.Frame();
        Assert.Equal(gm.mapDimensionMaxX, ai.transform.position.x);
        Assert.True(ai.engagedTarget != far);

        GameObject car = map.cars.transform.GetChild(0).gameObject;
        Player chaser = gm.aiPlayerList[1];
        chaser.engagedTarget = car;
        // Clearing the timer keeps time-based scoring out of this frame, so the score is exactly 1
        // from the car.
        ai.passedTimeSinceScoreIncremet = 0;
        ai.transform.position = flat(car.transform.position);
        Engine.Frame();
        Assert.True(car == null);
        Assert.Equal(1, ai.score);
        // The chaser's target was swallowed, so it picks another one instead of being left with
        // null.
        Assert.True(chaser.engagedTarget != null);

        frames(11);
        Assert.True(gm.aiPlayerList[2].score > 0);
    }

    [Fact]
    public void TheBiggerEatsTheSmallerAndAnEatenPlayerContinuesAtAStartingPoint()
    {
        startRound();
        // Big and other hold 5 points; small keeps its starting score, so both larger holes
        // overlap and outrank it.
        Player big = gm.aiPlayerList[0], small = gm.aiPlayerList[1], other = gm.aiPlayerList[2], bigger = gm.aiPlayerList[3];
        big.score = other.score = 5;
        big.arrangeSize();
        other.arrangeSize();
        small.transform.position = big.transform.position + new Vector3(2, 0, 0);
        other.transform.position = big.transform.position + new Vector3(4, 0, 0);
        Engine.Frame();
        Assert.True(small == null);
        Assert.True(gm.aiPlayerList[1] != null);
        // Eating small takes big from 5 to 7.
        Assert.Equal(7, big.score);

        // Eaten by two in one step, it was replaced once; the winner can be eaten in turn.
        Assert.Equal(gm.aiPlayerList.Append(gm.myPlayer), gm.allPlayerList);
        // At 20, bigger outranks big at 7 and swallows it from 4 units away.
        bigger.score = 20;
        bigger.arrangeSize();
        bigger.transform.position = big.transform.position - new Vector3(4, 0, 0);
        Engine.Frame();
        Assert.True(big == null);

        // Placing the player on a larger opponent gets it eaten, which ends the round with the
        // game-over panel.
        gm.myPlayer.resetPosition(bigger.transform.position);
        Engine.Frame();
        Assert.Equal(GameStates.MAINMENU, gm.gameState);
        Assert.True(UIManager.instance.gameOverPanel.activeSelf);

        gm.myPlayer.score = 3;
        // Continuing resets the score to 0 and moves the player to one of the fixed starting
        // points.
        gm.continueClicked();
        Assert.Equal(0, gm.myPlayer.score);
        Assert.Contains(gm.myPlayer.transform.position, gm.fixedStartingPositionParentTransform.Cast<Transform>().Select(t => t.position));
    }

    [Fact]
    public void AnEatenOpponentsReplacementKeepsItsSlotAndIdAndThePlayersKillIsCounted()
    {
        startRound();
        Player eaten = gm.aiPlayerList[1];
        gm.myPlayer.score = 5;
        gm.myPlayer.resetPosition(eaten.transform.position);
        Engine.Frame();
        // The kill is counted and the slot refilled only after a second frame.
        Engine.Frame();
        Assert.True(eaten == null);
        Assert.Equal("1", UIManager.instance.killText.text);
        Assert.Equal(Enumerable.Range(0, 6), gm.aiPlayerList.Select(p => p.playerID));
        Assert.Equal(gm.aiPlayerList.Append(gm.myPlayer), gm.allPlayerList);

        Player replacement = gm.aiPlayerList[1];
        int score = replacement.score;
        // The replacement answers to the eaten opponent's id "1", so it receives the point.
        dropIntoGivePoint("1");
        Engine.Frame();
        Assert.Equal(score + 1, replacement.score);
    }

    [Fact]
    public void ASmallObjectFallsIntoThePlayersHoleAndCreditsItWhileABigOneStays()
    {
        GameObject small = map.zemin.transform.GetChild(0).gameObject;
        gm.myPlayer.resetPosition(flat(small.transform.position));
        Engine.Frame();
        // Layer 14 marks an object the player's hole has taken.
        Assert.Equal(14, small.layer);
        frames(1);
        // After a second the object is renamed to the player's id, 100, and set to layer 12; four
        // seconds later it is destroyed and the player credited.
        Assert.Equal("100", small.name);
        Assert.Equal(12, small.layer);
        frames(4);
        Assert.True(small == null);
        Assert.Equal(1, gm.myPlayer.score);

        GameObject building = map.buildings.transform.GetChild(1).gameObject;
        Vector3 standing = building.transform.position;
        gm.myPlayer.resetPosition(flat(standing));
        frames(1);
        // A building too large for a score-0 hole stays on layer 12 and does not move.
        Assert.Equal(12, building.layer);
        Assert.Equal(standing, building.transform.position);
    }

    [Fact]
    public void AWatchedVideoStartsTheRoundBigger()
    {
        Assert.True(UIManager.instance.startBiggerVideoImage.activeSelf);
        AdManager.instance.ShowIncentivizedAdForStartBigger();
        Assert.True(gm.myPlayer.score > 0);
        // The video reward raises the score and enlarges the hole past a local scale of 150 before
        // the round starts.
        Assert.True(gm.myPlayer.transform.localScale.x > 150);
        frames(3);
        Assert.Equal(GameStates.INGAME, gm.gameState);
    }

    [Fact]
    public void TheInterstitialIsHeldBack45SecondsThenClosingItBringsRateUs()
    {
        gm.myPlayer.playerKilled();
        Assert.True(UIManager.instance.gameOverPanel.activeSelf);
        Assert.False(RateUs.instance.rateUsPanel.activeSelf);
        frames(45);
        // The rate-us panel is not shown on the first death and appears on a death 45 seconds
        // later.
        gm.myPlayer.playerKilled();
        Assert.True(RateUs.instance.rateUsPanel.activeSelf);
    }

    [Fact]
    public void TheLeaderboardShowsTheTopFiveEachSecondWithThePlayerHighlighted()
    {
        gm.myPlayer.playerName = "Me";
        gm.myPlayer.score = 50;
        gm.aiPlayerList[3].score = 7;
        frames(1);
        LeaderboardManager board = gm.GetComponent<LeaderboardManager>();
        var rows = board.player_RowText_List;
        // The player's row shows its name coloured, with no score, and opponents' rows end with
        // their scores.
        Assert.Equal("1- <color=#DE4D4EFF>Me</color>", rows[0].text);
        Assert.Equal("2- " + gm.aiPlayerList[3].playerName + " 7", rows[1].text);
        Assert.All(rows.Skip(2), r => Assert.EndsWith(" 0", r.text));

        foreach (Player p in gm.aiPlayerList.Take(5)) p.score = 60;
        frames(1);
        // Five opponents at 60 outrank the player's 50, putting it sixth.
        Assert.Equal(6, board.playerRank);
    }

    [Fact]
    public void ChangingColourGivesThePlayersCircleAMaterialFromTheList()
    {
        MeshRenderer circle = gm.myPlayer.outerCircleGo.GetComponent<MeshRenderer>();
        Material before = circle.material;
        gm.playerColorChanged();
        Assert.NotEqual(before, circle.material);
        // The new material differs from the old one and comes from MaterialManager's list.
        Assert.Contains(circle.material, MaterialManager.instance.materialList);
    }

    [Fact]
    public void OpponentsGetListNamesAndThePlayerTheFieldsTextOrARandomOneWhenEmpty()
    {
        Assert.All(gm.aiPlayerList, p => Assert.Equal(p.playerName, p.playerNameText.text));
        Assert.All(gm.aiPlayerList, p => Assert.False(string.IsNullOrEmpty(p.playerName)));

        nameScript.instance.nameField.text = "Zed";
        gm.startGame(false);
        Assert.Equal("Zed", gm.myPlayer.playerNameText.text);

        // An empty field gets a random name, which is also written back into the field.
        nameScript.instance.nameField.text = "";
        gm.startGame(false);
        Assert.False(string.IsNullOrEmpty(gm.myPlayer.playerName));
        Assert.Equal(gm.myPlayer.playerName, nameScript.instance.nameField.text);
    }

    [Fact]
    public void ChangeLayerTakesOnlyWhatIsUnderTwiceTheHolesAreaAndMarksTheOwner()
    {
        GameObject fits = map.cars.transform.GetChild(0).gameObject, tooBig = map.cars.transform.GetChild(1).gameObject;
        // side squared is 2π, twice the area π of a radius-1 circle, so a footprint 0.01 narrower
        // fits and one 0.01 wider does not.
        float side = (float)System.Math.Sqrt(2 * System.Math.PI);
        fits.GetComponent<Collider>().size = new Vector3(side - 0.01f, 2, side - 0.01f);
        tooBig.GetComponent<Collider>().size = new Vector3(side + 0.01f, 2, side + 0.01f);
        gm.myPlayer.resetPosition(flat(fits.transform.position));
        Engine.Frame();
        Assert.Equal(14, fits.layer);
        gm.myPlayer.resetPosition(flat(tooBig.transform.position));
        Engine.Frame();
        Assert.Equal(12, tooBig.layer);

        GameObject prob = map.probs.transform.GetChild(0).gameObject;
        gm.aiPlayerList[0].transform.position = flat(prob.transform.position);
        Engine.Frame();
        // An object taken by an opponent gets layer 13 instead of 14.
        Assert.Equal(13, prob.layer);
    }

    [Fact]
    public void GivePointCreditsNothingForANameThatIsNoNumberOrAnUnknownId()
    {
        int total = gm.allPlayerList.Sum(p => p.score);
        dropIntoGivePoint("Target");
        Engine.Frame();
        gm.GivePointToPlayer(6);
        // Id 6 is one past the last opponent, and -1 is below every id; neither credits any
        // player.
        gm.GivePointToPlayer(-1);
        Assert.Equal(total, gm.allPlayerList.Sum(p => p.score));
    }
}
