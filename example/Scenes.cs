using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two levels as Unity's scene files would: objects, their scripts and every
/// Inspector field. Art is a blank placeholder: boxes with a MeshRenderer.
/// </summary>
public static class Scenes
{
    public static readonly Vector3 Spawn = new Vector3(0, 100, 0);

    public static void Register()
    {
        Engine.AddScene("Level1", BuildLevel1);
        Engine.AddScene("Level2", BuildLevel2);
    }

    /// <summary>
    /// The parkour level. The player stands at the spawn facing +Z: the target grid is ahead, the
    /// wall of the wall-run lane to the right, the jump pad and the ramp to the left, the pickups
    /// behind, the elevator behind on the right.
    /// </summary>
    static void BuildLevel1()
    {
        Transform canvas = MakeCanvas();
        Box("Floor", new Vector3(0, 98.5f, 35), new Vector3(60, 1, 130));

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = Spawn;
        FPSController controller = player.AddComponent<FPSController>();
        CharacterController body = player.GetComponent<CharacterController>();
        // Under wallRunCheckDistance (0.4), so the side rays reach a wall that the body touches.
        body.radius = 0.3f;
        body.height = 2f;
        GameObject view = Child("PlayerCamera", player.transform, Vector3.zero);
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        controller.shootLine = Child("ShootLine", player.transform, Vector3.zero).AddComponent<LineRenderer>();
        controller.muzzleFlash = Effect("MuzzleFlash", view.transform);
        controller.shootSound = Sound("ShootSound", player.transform);
        controller.speedDisplay = Text("SpeedText", canvas);

        // The grid's centre is 9 ahead of the manager: 3 x 3 cells at x -2, 0, 2, y 100, 102, 104
        // and z 9, the middle of the lower row straight ahead of the spawn at eye level.
        MakeTargetManager(canvas, new Vector3(0, 102, 0), TargetManager.SpawnPattern.Grid);

        GameObject door = new GameObject("Door");
        door.transform.position = new Vector3(3, 99, 12);
        Box("DoorPanel", door.transform.position + new Vector3(1, 1.5f, 0), new Vector3(2, 3, 0.2f)).transform.SetParent(door.transform, true);
        DoorController doorController = door.AddComponent<DoorController>();
        doorController.targetKillsRequired = 5;
        doorController.doorSound = Sound("DoorSound", door.transform);

        // x 7.5 to 8.5, z 5 to 17, up to y 107.
        Box("Wall", new Vector3(8, 103, 11), new Vector3(1, 8, 12));
        // 35 degrees, rising toward +Z from z 5 at x -15 to -9.
        Box("Ramp", new Vector3(-12, 101.9f, 10.2f), new Vector3(6, 1, 12)).transform.rotation = Quaternion.Euler(-35, 0, 0);
        Box("JumpPad", new Vector3(-6, 99.1f, 0), new Vector3(2, 0.2f, 2), true).AddComponent<JumpPad_Boost>();
        Box("InvisibleWall", new Vector3(6, 101, 30), new Vector3(6, 4, 0.5f)).AddComponent<InvisibleWallBehaviour>();
        ElevatorScript elevator = Box("Elevator", new Vector3(6, 100.5f, -3), new Vector3(2, 3, 2), true).AddComponent<ElevatorScript>();
        elevator.currentLevelName = "Level1";
        elevator.nextLevelName = "Level2";

        // One pickup of each type, 3 apart along -Z behind the spawn.
        CollectibleManager effects = new GameObject("CollectibleManager").AddComponent<CollectibleManager>();
        GameObject panel = Child("EffectPanel", canvas, Vector3.zero);
        effects.effectPanel = panel;
        effects.activeEffectsText = Text("EffectsText", panel.transform);
        effects.effectIconImage = Child("EffectIcon", canvas, Vector3.zero).AddComponent<Image>();
        effects.effectStartSound = Sound("EffectStartSound", effects.transform);
        effects.effectEndSound = Sound("EffectEndSound", effects.transform);
        Sprite[] icons = new Sprite[6];
        for (int i = 0; i < icons.Length; i++)
        {
            CollectibleItem.CollectibleType type = (CollectibleItem.CollectibleType)i;
            icons[i] = new Sprite { name = type + "Icon" };
            CollectibleItem item = Box("Pickup" + type, new Vector3(0, 100, -3 * (i + 1)), Vector3.one, true, false).AddComponent<CollectibleItem>();
            item.itemName = type.ToString();
            item.itemType = type;
            item.itemModel = Child("Model", item.transform, Vector3.zero);
            item.itemModel.AddComponent<MeshRenderer>();
            item.collectSound = Sound("CollectSound", item.transform);
            item.collectEffect = Effect("CollectEffect", item.transform);
        }
        effects.speedBoostIcon = icons[0];
        effects.jumpBoostIcon = icons[1];
        effects.speedDebuffIcon = icons[2];
        effects.gravityDebuffIcon = icons[3];
        effects.healthBoostIcon = icons[4];
        effects.doubleJumpIcon = icons[5];

        ShopSystem shop = new GameObject("Shop").AddComponent<ShopSystem>();
        shop.shopPanel = Child("ShopPanel", canvas, Vector3.zero);
        shop.currencyText = Text("CurrencyText", shop.shopPanel.transform);
        shop.notificationText = Text("NotificationText", canvas);
        shop.openShopSound = Sound("OpenShopSound", shop.transform);
        shop.purchaseSuccessSound = Sound("PurchaseSuccessSound", shop.transform);
        shop.purchaseFailSound = Sound("PurchaseFailSound", shop.transform);
        foreach (ShopSystem.UpgradeType type in System.Enum.GetValues(typeof(ShopSystem.UpgradeType)))
        {
            Button button = Child("Buy" + type, shop.shopPanel.transform, Vector3.zero).AddComponent<Button>();
            shop.shopItems.Add(new ShopSystem.ShopItem
            {
                itemName = type.ToString(),
                upgradeType = type,
                itemButton = button,
                levelText = Text(type + "Level", button.transform),
                costText = Text(type + "Cost", button.transform)
            });
        }

        new GameObject("SimpleCrosshair").AddComponent<SimpleCrosshair>();
    }

    /// <summary>
    /// The aim trainer: a fixed player at the origin, targets spawning around the camera.
    /// </summary>
    static void BuildLevel2()
    {
        Transform canvas = MakeCanvas();
        Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 1, 0);
        PlayerController controller = player.AddComponent<PlayerController>();
        GameObject view = Child("PlayerCamera", player.transform, new Vector3(0, 0.6f, 0));
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        controller.playerCamera = view.transform;
        controller.shootLine = Child("ShootLine", player.transform, Vector3.zero).AddComponent<LineRenderer>();
        controller.muzzleFlash = Effect("MuzzleFlash", view.transform);
        controller.shootSound = Sound("ShootSound", player.transform);

        MakeTargetManager(canvas, view.transform.position, TargetManager.SpawnPattern.Sphere);
        new GameObject("SimpleCrosshair").AddComponent<SimpleCrosshair>();

        DropdownSample sample = new GameObject("DropdownSample").AddComponent<DropdownSample>();
        Set(sample, "text", Text("DropdownResult", canvas));
        Set(sample, "dropdownWithoutPlaceholder", Child("DropdownWithoutPlaceholder", canvas, Vector3.zero).AddComponent<TMP_Dropdown>());
        TMP_Dropdown withPlaceholder = Child("DropdownWithPlaceholder", canvas, Vector3.zero).AddComponent<TMP_Dropdown>();
        withPlaceholder.value = -1;
        Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        // The button's OnClick list in the Inspector.
        Child("SubmitButton", canvas, Vector3.zero).AddComponent<Button>().onClick.AddListener(sample.OnButtonClick);
    }

    static TargetManager MakeTargetManager(Transform canvas, Vector3 position, TargetManager.SpawnPattern pattern)
    {
        GameObject prefab = Box("Target", Vector3.zero, Vector3.one);
        Target target = prefab.AddComponent<Target>();
        target.hitSound = prefab.AddComponent<AudioSource>();
        prefab.MakePrefab();

        TargetManager manager = new GameObject("TargetManager").AddComponent<TargetManager>();
        manager.transform.position = position;
        manager.spawnPattern = pattern;
        manager.targetPrefab = prefab;
        manager.targetColors = new[] { Color.red, Color.yellow, Color.green };
        manager.scoreText = Text("ScoreText", canvas);
        manager.accuracyText = Text("AccuracyText", canvas);
        manager.timeText = Text("TimeText", canvas);
        manager.targetsHitText = Text("TargetsHitText", canvas);
        return manager;
    }

    static Transform MakeCanvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        return canvas.transform;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger = false, bool drawn = true)
    {
        GameObject box = new GameObject(name);
        box.transform.position = position;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.size = size;
        collider.isTrigger = trigger;
        if (drawn)
        {
            box.AddComponent<MeshRenderer>();
        }
        return box;
    }

    static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    static TextMeshProUGUI Text(string name, Transform parent)
    {
        return Child(name, parent, Vector3.zero).AddComponent<TextMeshProUGUI>();
    }

    static AudioSource Sound(string name, Transform parent)
    {
        AudioSource source = Child(name, parent, Vector3.zero).AddComponent<AudioSource>();
        source.clip = AudioClip.Create(name, 22050, 1, 44100, false);
        return source;
    }

    static ParticleSystem Effect(string name, Transform parent)
    {
        return Child(name, parent, Vector3.zero).AddComponent<ParticleSystem>();
    }

    // A private [SerializeField], as the Inspector sets it.
    static void Set(object script, string field, object value)
    {
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
