/*
 * Builds in code the objects that would otherwise come from editor prefabs and scenes, and
 * registers them with EngineHost. Register creates six UI panel templates and two bare tips
 * prefabs, and registers one builder per level scene. Boot creates the EventSystem (with
 * MyInputModule) and the GameManager object, whose Start shows those panels and loads the saved
 * level. Program calls Register before Boot. BuildLevel assembles one level: the cameras, the car,
 * the trigger items collected into a list, and a DrawLineMode wired to all of them.
 */
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part that the Unity editor holds: the UI prefabs, the two level scenes and the boot object.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// Each scene is registered as a lambda, so every load of a level runs BuildLevel again and
    /// gets a fresh set of objects. Level2 differs from Level1 only through the flag: it gets the
    /// SnowCarItem and an extra DelayCarMove item.
    /// </summary>
    public static void Register()
    {
        RegisterPanels();
        // Both tips prefabs are empty named objects with no components.
        EngineHost.RegisterPrefab("Prefab/Tips/TipsLine_Level1", new GameObject("TipsLine_Level1"));
        EngineHost.RegisterPrefab("Prefab/Tips/TipsLine_Level2", new GameObject("TipsLine_Level2"));
        EngineHost.RegisterScene("Level1", () => BuildLevel(false));
        EngineHost.RegisterScene("Level2", () => BuildLevel(true));
    }

    /// <summary>
    /// The EventSystem is marked DontDestroyOnLoad so it survives level scene loads;
    /// GameManager.Awake does the same for the GameManager object. Program ignores the returned
    /// object.
    /// </summary>
    public static GameObject Boot()
    {
        GameObject events = new GameObject("EventSystem");
        events.AddComponent<EventSystem>();
        events.AddComponent<MyInputModule>();
        Object.DontDestroyOnLoad(events);
        GameObject boot = new GameObject("GameManager");
        boot.AddComponent<GameManager>();
        return boot;
    }

    /// <summary>
    /// A falsy parent (null, or a destroyed object under Unity's overloaded bool) leaves the object
    /// at the scene root. Objects made with active set to false start hidden until code turns them
    /// on.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent)
        {
            go.transform.SetParent(parent.transform);
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The component is added to a new child object, not to the parent, so the returned component's
    /// gameObject is that child.
    /// </summary>
    private static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    /// <summary>
    /// The CanvasGroup is added because UIBase.Init fetches it with GetComponent. The panel object
    /// itself sits at the root and starts active.
    /// </summary>
    private static T Panel<T>(string name) where T : UIBase
    {
        GameObject go = new GameObject(name);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The fields filled here are the references the panel scripts read. The objects created
    /// inactive (Cheat, InfinityHp, SettingList, CheatList) start hidden; for example,
    /// UIPanelMain.Show_InfinityHp turns InfinityHp on.
    /// </summary>
    private static void RegisterPanels()
    {
        UIPanelLoading loading = Panel<UIPanelLoading>("UIPanelLoading");
        loading.textP = Add<Text>(loading.gameObject, "TextP");
        loading.slider = Add<Slider>(loading.gameObject, "Slider");

        UIPanelMain main = Panel<UIPanelMain>("UIPanelMain");
        main.objCheat = Child(main.gameObject, "Cheat", false);
        main.objInfinityHp = Child(main.gameObject, "InfinityHp", false);
        SettingItem setting = Add<SettingItem>(main.gameObject, "Setting");
        setting.item = Child(setting.gameObject, "SettingList", false);
        setting.itemRotate = Child(setting.gameObject, "SettingBtn");
        // The four sound and shake images are children of SettingList, which starts inactive, so
        // they stay hidden until SettingList is activated.
        setting.sound1 = Add<Image>(setting.item, "SoundOn");
        setting.sound2 = Add<Image>(setting.item, "SoundOff");
        setting.shake1 = Add<Image>(setting.item, "ShakeOn");
        setting.shake2 = Add<Image>(setting.item, "ShakeOff");
        Add<WonderInfoController>(main.gameObject, "WonderInfo");
        Add<Text>(main.gameObject, "Title").gameObject.AddComponent<TMPLocalize>().key = "main_title";

        UIPanelShare share = Panel<UIPanelShare>("UIPanelShare");
        share.imageBg = Child(share.gameObject, "ImageBg");
        share.objParnet = Child(share.gameObject, "Parent");
        share.rawImageShare = Add<RawImage>(share.objParnet, "ShareImage");
        share.btnShare = Child(share.objParnet, "BtnShare");
        share.textRecord = Add<Text>(share.objParnet, "TextRecord");
        share.WatchAdHp = Child(share.objParnet, "WatchAdHp");
        share.WatchAdGetHpNums = Add<Text>(share.WatchAdHp, "WatchAdGetHpNums");
        share.NextBtn = Child(share.objParnet, "NextBtn");

        UIPanelSceneLoading sceneLoading = Panel<UIPanelSceneLoading>("UIPanelSceneLoading");
        sceneLoading.textLoading = Add<Text>(sceneLoading.gameObject, "TextLoading");

        UIPanelCheat cheat = Panel<UIPanelCheat>("UIPanelCheat");
        cheat.parent = Child(cheat.gameObject, "CheatList", false);

        UINotify notify = Panel<UINotify>("UINotify");
        notify.rectMove = Child(notify.gameObject, "Move").GetComponent<RectTransform>();
        notify.bg = Child(notify.rectMove.gameObject, "Bg").GetComponent<RectTransform>();
        notify.NotifyText = Add<Text>(notify.rectMove.gameObject, "NotifyText");
        // Each template is keyed as "UI/" plus its object name, for example "UI/UIPanelMain". This
        // matches the path UIManager.CreateUI builds from a panel name, so the Panel name argument
        // must equal the name GameManager and UIManager ask for.
        foreach (UIBase ui in new UIBase[] { loading, main, share, sceneLoading, cheat, notify })
        {
            EngineHost.RegisterPrefab("UI/" + ui.name, ui.gameObject);
        }
    }

    /// <summary>
    /// Every item gets a BoxCollider before its script is added, and it is placed at a world
    /// position at the root. Only components that are TriggerItems join the list; that list is
    /// later handed to DrawLineMode.triggerList.
    /// </summary>
    private static T Item<T>(List<TriggerItem> items, string name, Vector3 pos) where T : Component
    {
        GameObject go = Child(null, name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>();
        T item = go.AddComponent<T>();
        if (item is TriggerItem)
        {
            items.Add(item as TriggerItem);
        }
        return item;
    }

    /// <summary>
    /// The snow flag selects SnowCarItem; the assignment to CarItem requires it to derive from
    /// CarItem. The wheel colliders sit 0.8 ahead of and behind the car's centre and 0.3 below it.
    /// </summary>
    private static CarItem BuildCar(bool snow)
    {
        GameObject go = Child(null, "Car");
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>();
        CarItem car = snow ? go.AddComponent<SnowCarItem>() : go.AddComponent<CarItem>();
        car.wheelForward = Add<WheelCollider>(go, "WheelForward");
        car.wheelForward.transform.localPosition = new Vector3(0, -0.3f, 0.8f);
        car.wheelBack = Add<WheelCollider>(go, "WheelBack");
        car.wheelBack.transform.localPosition = new Vector3(0, -0.3f, -0.8f);
        car.objWheelForward = Child(go, "WheelForwardModel");
        car.objwheelBack = Child(go, "WheelBackModel");
        car.model = Child(go, "Model");
        car.particleExplosion = Add<ParticleSystem>(go, "Explosion", false);
        car.aniPlayer = Add<Animator>(go, "Driver");
        // The CarPart child holds a reference back to the car and has its own BoxCollider,
        // separate from the one on the car body.
        CarPartItem part = Add<CarPartItem>(go, "CarPart");
        part.car = car;
        part.gameObject.AddComponent<BoxCollider>();
        // The cast to SnowCarItem is valid only because this same flag chose SnowCarItem above;
        // only the snow car gets a Center object.
        if (snow)
        {
            (car as SnowCarItem).objCenter = Child(go, "Center");
        }
        return car;
    }

    /// <summary>
    /// The animated car starts inactive and has no body collider and no wheel offsets, unlike the
    /// playable car from BuildCar.
    /// </summary>
    private static CarAniItem BuildCarAni()
    {
        GameObject go = Child(null, "CarAni", false);
        go.AddComponent<Rigidbody>();
        CarAniItem ani = go.AddComponent<CarAniItem>();
        ani.wheelForward = Add<WheelCollider>(go, "WheelForward");
        ani.wheelBack = Add<WheelCollider>(go, "WheelBack");
        ani.objWheelForward = Child(go, "WheelForwardModel");
        ani.objwheelBack = Child(go, "WheelBackModel");
        ani.aniPlayer = Add<Animator>(go, "Driver");
        return ani;
    }

    /// <summary>
    /// The delayCar flag picks the snow car as well as adding DelayCarMove. The level runs along z:
    /// the speed pad and stone are at 1, the gate at 2, and so on up to the portal at 8, its exit
    /// at 9 and the Win trigger at 10.
    /// </summary>
    public static void BuildLevel(bool delayCar)
    {
        Child(null, "Main Camera").AddComponent<Camera>().transform.position = new Vector3(-10, 0, 5);
        GameObject player = Child(null, "Player");
        CarItem car = BuildCar(delayCar);
        CarAniItem carAni = BuildCarAni();
        GameObject win = Child(null, "Win");
        win.transform.position = new Vector3(0, 0, 10);
        win.AddComponent<BoxCollider>().isTrigger = true;
        CinemachineVirtualCamera[] cams = new CinemachineVirtualCamera[3];
        // All three virtual cameras get a field of view of 50. Only Camera1 starts active (i is
        // 0); Camera2 and Camera3 start inactive with a CameraAni, and all three are passed to
        // DrawLineMode as camera1 to camera3.
        for (int i = 0; i < 3; i++)
        {
            cams[i] = Add<CinemachineVirtualCamera>(null, "Camera" + (i + 1), i == 0);
            cams[i].m_Lens.FieldOfView = 50;
            if (i > 0)
            {
                cams[i].gameObject.AddComponent<CameraAni>();
            }
        }
        Animator customer = Add<Animator>(null, "Customer");
        ParticleSystem particle = Add<ParticleSystem>(null, "WinParticle", false);

        List<TriggerItem> items = new List<TriggerItem>();
        ButtonItem button = Item<ButtonItem>(items, "Button", new Vector3(0, -1, 3));
        button.ani = Add<DOTweenAnimation>(button.gameObject, "ButtonAni");
        ButtonConstanItem liftButton = Item<ButtonConstanItem>(items, "LiftButton", new Vector3(0, -1, 4));
        Add<DOTweenAnimation>(liftButton.gameObject, "LiftButtonAni");
        // The lift has a kinematic body and is tied to LiftButton through TriggerObj. Its End_B of
        // (0, 0, 5) lies 2 units above its start at (0, -2, 5).
        ButtonConstanMove lift = Item<ButtonConstanMove>(items, "Lift", new Vector3(0, -2, 5));
        lift.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        lift.TriggerObj = liftButton;
        lift.End_B = new Vector3(0, 0, 5);
        lift.ForceSize = 2;
        ExplosionItem bomb = Item<ExplosionItem>(items, "Bomb", new Vector3(0, 3, 6));
        bomb.collisionWtihLine = true;
        bomb.restartDelay = 0.5f;
        // Start_A can be read from localPosition because the bomb is a root object, so local
        // equals world: (0, 3, 6). The move therefore runs up 2 units to End_B at (0, 5, 6).
        ConstanMove mover = bomb.gameObject.AddComponent<ConstanMove>();
        mover.rig = bomb.gameObject.AddComponent<Rigidbody>();
        mover.IsAwakeMove = true;
        mover.Start_A = bomb.transform.localPosition;
        mover.End_B = new Vector3(0, 5, 6);
        mover.EnterVector = new Vector3(0, 1, 0);
        mover.EndVector = new Vector3(0, -1, 0);
        TrapCatItem trap = Item<TrapCatItem>(items, "TrapCat", new Vector3(0, -1, 7));
        trap.gameObject.AddComponent<Rigidbody>();
        trap.collisionWtihLine = true;
        trap.restartDelay = 0.5f;
        Item<LineDrawingCollderTrigger>(items, "Gate", new Vector3(0, 1, 2));
        // The plank's trigger collider is on Plank at (0, 2, 1), while its kinematic Rigidbody is
        // on a separate PlankBody one unit further along z at (0, 2, 2).
        LineDrawingTrigger plank = Item<LineDrawingTrigger>(items, "Plank", new Vector3(0, 2, 1));
        plank.GetComponent<BoxCollider>().isTrigger = true;
        plank.rig = Child(null, "PlankBody").AddComponent<Rigidbody>();
        plank.rig.isKinematic = true;
        plank.rig.transform.position = new Vector3(0, 2, 2);
        plank.IsAlterRig = true;
        plank.IsAlterColl = true;
        Item<LineShowTriggerItem>(items, "Ball", new Vector3(0, 3, 3)).gameObject.AddComponent<Rigidbody>();
        Item<MovementItem>(items, "Saw", new Vector3(0, 4, 4));
        Item<NoDrawAreaItem>(items, "NoDraw", new Vector3(0, 5, 8));
        Item<RollingStoneItem>(items, "Stone", new Vector3(0, 4, 1)).gameObject.AddComponent<Rigidbody>().isKinematic = true;
        // The portal's entry is the portal object itself; its exit sits at z 9, one unit short of
        // the Win trigger.
        ShuttleItem portal = Item<ShuttleItem>(items, "Portal", new Vector3(0, 0, 8));
        portal.objEnter = portal.gameObject;
        portal.objExit = Child(null, "PortalExit");
        portal.objExit.transform.position = new Vector3(0, 0, 9);
        Item<SpeedTriggerItem>(items, "SpeedPad", new Vector3(0, 0, 1)).speed = 5;
        // Only Level2 gets DelayCarMove, with delayCar set to 1.
        if (delayCar)
        {
            Item<DelayCarMove>(items, "DelayCar", Vector3.zero).delayCar = 1;
        }
        Add<TextMesh>(null, "Sign").gameObject.AddComponent<TextmeshLocalize>().key = "goal";
        Add<TextMesh>(null, "Hint").gameObject.AddComponent<TextMeshTMPLocalize>().key = "draw_tip";

        // DrawLineMode receives the same list instance that the calls above filled, so it sees
        // every TriggerItem item built for this level.
        DrawLineMode mode = Add<DrawLineMode>(null, "GameMode");
        mode.line = new Material();
        mode.triggerList = items;
        mode.trans = player.transform;
        mode.particleWin = particle;
        mode.carItem = car;
        mode.aniCustomer = customer;
        mode.camera1 = cams[0];
        mode.camera2 = cams[1];
        mode.camera3 = cams[2];
        mode.carAni = carAni;
    }
}
