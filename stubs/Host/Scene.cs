// Stand-in for the Unity scene: builds the scene's root objects in the order the game needs, as the player loads them.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
    // HexagonSetup.Awake must come before AppContextView.Awake: HexagonViewFactory reads HexagonSetup.instance.
    public static void Load(string persistentDataPath, int seed)
    {
        StandIn.Reset(persistentDataPath, seed);
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        var canvas = new GameObject("CanvasUI", typeof(Canvas));
        canvas.tag = "CanvasUI";
        canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        new GameObject("UIRoot").transform.SetParent(canvas.transform);
        new GameObject("TimerManagerService", typeof(TimerManagerService));

        var audio = new GameObject("AudioPlayer").AddComponent<AudioPlayer>();
        audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
        audio.EffectSource = audio.gameObject.AddComponent<AudioSource>();
        audio.bgm = Clip("bgm"); audio.success = Clip("success"); audio.fail = Clip("fail"); audio.Access = Clip("Access");
        audio.Clear = Clip("Clear"); audio.Reward = Clip("Reward"); audio.Knock = Clip("Knock");
        // The scene's music source holds bgm and plays it on awake, looping: the music of the hexagon panels.
        audio.MusicSource.clip = audio.bgm; audio.MusicSource.loop = true; audio.MusicSource.Play();

        var redGift = Object.Instantiate(Resources.Load<GameObject>("Prefabs/RedGift"), canvas.transform);
        redGift.name = "RedGift";

        var setupObject = new GameObject("HexagonSetup");
        setupObject.SetActive(false);
        var setup = setupObject.AddComponent<HexagonSetup>();
        setup.cellPrefab = Resources.Load<GameObject>("Prefabs/Hexagon/Cell");
        setup.cellGroupPrefabs = new GameObject[4];
        for (int i = 0; i < 4; i++) setup.cellGroupPrefabs[i] = Resources.Load<GameObject>("Prefabs/Hexagon/CellGroup" + (i + 1));
        setup.cellGroupPrefab = setup.cellGroupPrefabs[1];
        // The colour skins and merge-again images here are blank 1x1 textures, and the number
        // sprites are blank 1x1 sprites named only by their index, 0 to 20.
        setup.colorSkins = Blank(10, i => new Texture2D(1, 1));
        setup.merageAgainSprites = Blank(4, i => new Texture2D(1, 1));
        setup.numberSprite = Blank(21, i => { var s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero); s.name = i.ToString(); return s; });
        setup.viewDefinitions = new List<HexagonViewDef>
        {
            new HexagonViewDef { name = PanelKeys.FullLevelUI, typeName = nameof(BoxFullLevelNowCoinUIView), prefab = Resources.Load<GameObject>("Prefabs/Hexagon/FullLevelUI") },
        };
        setupObject.SetActive(true);

        new GameObject("AppContextView", typeof(AppContextView));
        StandIn.Frame();
    }

    static AudioClip Clip(string name) => Resources.Load<AudioClip>("Audio/" + name);

    static T[] Blank<T>(int count, System.Func<int, T> create)
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = create(i);
        return items;
    }
}
