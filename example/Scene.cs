// The host's part: builds what the Unity scene holds, wires the fields that the Inspector would,
// activates it (Awake), and Main runs the frame loop until Application.Quit.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    // A hole's scale is 150 per unit of radius; its parts are laid out for radius 1.
    const float HOLE = 1 / 150f;

    public static void Load()
    {
        Engine.Reset();

        GameObject ground = box(make("Ground", null, new Vector3(0, -0.5f, 90)), new Vector3(400, 1, 400), false);
        ground.layer = 8;
        Physics.IgnoreLayerCollision(13, 8);
        Physics.IgnoreLayerCollision(14, 8);

        GameObject camera = make("Main Camera", null, new Vector3(0, 15, -13.6f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject managers = make("Managers", null, new Vector3());
        GameManager gm = managers.AddComponent<GameManager>();
        managers.AddComponent<MaterialManager>().materialList = new List<Material>
        {
            new Material { name = "Red" }, new Material { name = "Blue" }, new Material { name = "Green" }, new Material { name = "Yellow" }
        };
        managers.AddComponent<nameScript>().nameField = make("NameField", null, new Vector3()).AddComponent<InputField>();
        UIManager ui = managers.AddComponent<UIManager>();
        ui.startBiggerVideoImage = panel("StartBiggerVideoImage", false);
        ui.menuPanel = panel("MenuPanel", true);
        ui.inGamePanel = panel("InGamePanel", false);
        ui.gameOverPanel = panel("GameOverPanel", false);
        ui.timeoutPanel = panel("TimeoutPanel", false);
        ui.timeText = text("TimeText");
        ui.killText = text("KillText");
        ui.rankingRowTextList = texts("RankingRow", 7);
        managers.AddComponent<LeaderboardManager>().player_RowText_List = texts("LeaderboardRow", 5);
        managers.AddComponent<AdManager>();
        managers.AddComponent<RateUs>().rateUsPanel = panel("RateUsPanel", false);

        Player player = hole<Player>("MyPlayer");
        player.isMyPlayer = true;
        player.speed = 8;
        player.scaleFactor = 1;
        player.outerCircleGo.GetComponent<MeshRenderer>().material = new Material { name = "Default" };
        gm.myPlayer = player;

        gm.aiPlayerPrefab = hole<AIPlayer>("AIPlayer").gameObject;
        gm.aiPlayerPrefab.SetActive(false);

        GameObject env = make("Environment", null, new Vector3(15, 0, 6));
        GameEnvironment ge = env.AddComponent<GameEnvironment>();
        ge.zemin = group(env, "zemin", 20, 1, 1, 1, 1, 1);
        ge.cars = group(env, "cars", 70, 2, 2, 2, 2, 2);
        ge.probs = group(env, "probs", 120, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f);
        ge.buildings = group(env, "buildings", 170, 4, 8, 4, 8, 4);
        env.SetActive(false);
        gm.environmentPrefab = env;
        gm.oldEnv = Object.Instantiate(env, env.transform.position, Quaternion.identity);
        gm.oldEnv.SetActive(true);

        GameObject starts = make("StartingPoints", null, new Vector3());
        make("Start1", starts.transform, new Vector3(0, 0, 0));
        make("Start2", starts.transform, new Vector3(50, 0, 100));
        make("Start3", starts.transform, new Vector3(-50, 0, 160));
        gm.fixedStartingPositionParentTransform = starts.transform;

        box(make("GivePoint", null, new Vector3(0, -80, 90)), new Vector3(1000, 40, 1000), true).AddComponent<GivePoint>();

        Engine.Activate();
    }

    static void Main()
    {
        Load();
        Engine.Run();
        System.Console.WriteLine("Application.Quit after " + System.Math.Round(Time.time / Time.deltaTime) + " frame(s)");
    }

    static GameObject make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject box(GameObject go, Vector3 size, bool isTrigger)
    {
        Collider c = go.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = isTrigger;
        return go;
    }

    static GameObject panel(string name, bool active)
    {
        GameObject go = make(name, null, new Vector3());
        go.SetActive(active);
        return go;
    }

    static Text text(string name)
    {
        return make(name, null, new Vector3()).AddComponent<Text>();
    }

    static List<Text> texts(string name, int count)
    {
        List<Text> rows = new List<Text>();
        for (int i = 1; i <= count; i++)
        {
            rows.Add(text(name + i));
        }
        return rows;
    }

    // The hole: a trigger of its size; ChangeLayer at the opening reaching below the ground, Destroyer
    // under it, the outer circle and the name label.
    static T hole<T>(string tag) where T : Player, new()
    {
        GameObject go = box(make(tag, null, new Vector3()), new Vector3(2, 1, 2) * HOLE, true);
        go.tag = tag;
        go.transform.localScale = new Vector3(150, 150, 150);
        T p = go.AddComponent<T>();
        box(make("ChangeLayer", go.transform, new Vector3(0, -0.5f, 0) * HOLE), new Vector3(2, 2, 2) * HOLE, true).AddComponent<ChangeLayer>();
        box(make("Destroyer", go.transform, new Vector3(0, -2.5f, 0) * HOLE), new Vector3(2, 1, 2) * HOLE, true).AddComponent<Destroyer>();
        p.outerCircleGo = make("OuterCircle", go.transform, new Vector3());
        p.outerCircleGo.AddComponent<MeshRenderer>();
        p.playerNameText = make("Name", go.transform, new Vector3(0, 1, 0) * HOLE).AddComponent<TextMeshPro>();
        return p;
    }

    // A row of "Target" objects standing on the ground, solid cubes of the given sizes.
    static GameObject group(GameObject env, string name, float z, params float[] sizes)
    {
        GameObject go = make(name, env.transform, new Vector3());
        for (int i = 0; i < sizes.Length; i++)
        {
            target(go, new Vector3(-120 + 60 * i, 0, z), sizes[i]);
        }
        return go;
    }

    static void target(GameObject group, Vector3 at, float size)
    {
        GameObject go = box(make("Target", group.transform, at + new Vector3(0, size / 2, 0)), new Vector3(size, size, size), false);
        go.tag = "Target";
        go.layer = 12;
        go.AddComponent<Rigidbody>();
    }
}
