// The game's two scenes, built as Unity's scene files would: every object made, its inspector fields
// set and its buttons wired to the scripts' OnClick_/OnToggle_ methods. Art and sounds are blank
// placeholders: sprites and clips that only carry a name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The dataset is read from beside the executable when the Game scene is built, so a missing or
    /// malformed file fails only at that point, not at start.
    /// </summary>
    public static readonly string DataFile = Path.Combine(AppContext.BaseDirectory, "GameData.json");

    /// <summary>Builds the splash scene and registers the Game scene that it loads.</summary>
    public static void Start(bool resetSaveData, double secondsOfflineOverride)
    {
        // The Game builder is only registered here, as a closure that captures both options, and
        // it runs when the scene named "Game" is loaded; that is the name the splash is given as
        // nextScene below.
        Engine.RegisterScene("Game", () => Game(resetSaveData, secondsOfflineOverride));
        Engine.LoadScene(Splash);
    }

    static void Splash()
    {
        var root = Node("Splash", null);
        // Host.Screen hides everything under a CanvasGroup whose alpha is 0, and Host.Click
        // refuses buttons under a group that is not interactable or blocks no raycasts, so this
        // group governs the whole splash in the typed interface.
        root.AddComponent<CanvasGroup>();
        var splash = root.AddComponent<ExperimentalSplashScreen>();
        // The cast holds because Node added a RectTransform, which replaces the object's plain
        // Transform.
        splash.canvas = (RectTransform)root.transform;
        splash.audioSource = root.AddComponent<AudioSource>();
        splash.nextScene = "Game";
        splash.transitionType = ExperimentalSplashScreen.TransitionType.FancyFade;
        Label("Title", root.transform, "Idle Dungeon");
        Node("SplashCamera", null);
    }

    static void Game(bool resetSaveData, double secondsOfflineOverride)
    {
        var mixer = new AudioMixer { name = "Mixer" };
        var controller = Node("GameController", null).AddComponent<GameController>();
        controller.AudioMixer = mixer;
        controller.ResetSaveData = resetSaveData;
        controller.SecondsOfflineOverride = secondsOfflineOverride;
        // A chained assignment yields the value assigned, so model is the parsed dataset that the
        // DataFactory also holds; the currency, unit, dungeon and menu builders below all iterate
        // it.
        var model = Node("DataFactory", null).AddComponent<DataFactory>().Model = LitJson.JsonMapper.ToObject<IdleRpgModel>(File.ReadAllText(DataFile));

        var soundPlayer = Node("SoundPlayer", null).AddComponent<SoundPlayer>();
        soundPlayer.gameObject.AddComponent<AudioSource>();
        // Makes one TaggedSound per name, each tagged with that name and carrying a placeholder
        // clip named after it, such as "LevelUp clip".
        soundPlayer.Sounds = new[] { "LevelUp", "Achievement" }.Select(t => new TaggedSound { Clip = new AudioClip { name = t + " clip" }, Tags = new List<string> { t } }).ToList();

        var canvas = Node("Canvas", null).transform;
        var vma = Node("ViewModelAdaptor", null).AddComponent<ViewModelAdaptor>();
        vma.Dungeon = BuildDungeon(mixer, model);
        vma.DungeonUIView = View<DungeonView>("Dungeon", canvas, true);
        var monster = View<MonsterView>("Monster", vma.DungeonUIView.transform, true);
        monster.Txt_MonsterDesc = Label("Txt_MonsterDesc", monster.transform);
        monster.Txt_Hitpoints = Label("Txt_Hitpoints", monster.transform);
        monster.Bar_Hitpoints = Node("Bar_Hitpoints", monster.transform).AddComponent<Slider>();
        // The dungeon view is given exactly one monster view.
        vma.DungeonUIView.CurrentMonsters = new[] { monster };

        vma.HUDView = Node("HUD", canvas).AddComponent<HUDView>();
        vma.HUDView.Txt_MonstersDestroyed = Label("Txt_MonstersDestroyed", vma.HUDView.transform);
        // Depth uses a TextMeshProUGUI, so Host.Screen prints it with its line breaks turned into
        // spaces.
        vma.HUDView.Txt_Depth = Node("Txt_Depth", vma.HUDView.transform).AddComponent<TextMeshProUGUI>();
        var timePlayed = Node("TimePlayed", vma.HUDView.transform).AddComponent<TimePlayedUI>();
        timePlayed.Txt_TimePlayed = Label("Txt_TimePlayed", timePlayed.transform);
        BuildBackground(canvas);
        vma.ToastView = Node("Toast", canvas).AddComponent<ToastView>();
        vma.ToastView.Txt_Title = Label("Txt_Title", vma.ToastView.transform);
        vma.ToastView.Txt_Desc = Label("Txt_Desc", vma.ToastView.transform);
        vma.ToastView.TimeToRaise = 0.5f;
        vma.ToastView.TimeToStayUp = 3f;
        vma.ToastView.lowerPosition = new Vector2(0, -200);
        vma.ToastView.upperPosition = new Vector2(0, 20);
        ((RectTransform)vma.ToastView.transform).anchoredPosition = vma.ToastView.lowerPosition;
        vma.ToastView.gameObject.AddComponent<MoveToFront>();

        var currencies = Node("Currencies", canvas).transform;
        // One view per currency, named by its Id, so its path is Canvas/Currencies/<id>; only the
        // currency with Id "copper" gets a TextMeshProUGUI amount, and every other currency gets a
        // Text.
        foreach (var currency in model.Currencies)
        {
            var view = View<CurrencyView>(currency.Id, currencies, true);
            view.CurrencyId = currency.Id;
            if (currency.Id == "copper") view.Txt_AmountTM = Node("Txt_AmountTM", view.transform).AddComponent<TextMeshProUGUI>();
            else view.Txt_Amount = Label("Txt_Amount", view.transform);
        }

        var units = Node("Units", canvas).transform;
        foreach (var unit in model.Units) BuildUnit(unit, units);

        vma.DamageEffectsView = Node("DamageEffects", canvas).AddComponent<DamageEffectsView>();
        // The damage number is a parentless node passed to Engine.Prefab; its Text and its effect
        // component with a Particle image child are added to the object Prefab returns.
        var damage = Engine.Prefab(Node("DamageNumber", null));
        damage.AddComponent<Text>();
        damage.AddComponent<DamageEffectUI>().ParticleEffect = Node("Particle", damage.transform).AddComponent<Image>();
        vma.DamageEffectsView.DamageEffectPrefab = damage;

        BuildSideMenu(canvas, model);
    }

    static Dungeon BuildDungeon(AudioMixer mixer, IdleRpgModel model)
    {
        // Dungeon objects are made with new GameObject and Child rather than Node, so they carry
        // plain Transforms; Host.Screen reports a position only for RectTransforms and never lists
        // sprite renderers, so these objects never appear in its output.
        var dungeon = new GameObject("Dungeon").AddComponent<Dungeon>();
        var t = dungeon.transform;
        dungeon.Monsters = new List<SpriteRenderer> { Child("MonsterSprite", t).AddComponent<SpriteRenderer>() };
        dungeon.EffectOrigin = Child("EffectOrigin", t).transform;
        dungeon.DungeonCam = Child("Camera", t);
        dungeon.DungeonCam.transform.localPosition = new Vector3(0, 2, -10);
        dungeon.LeftDoor = Child("LeftDoor", t);
        dungeon.LeftDoor.transform.localPosition = new Vector3(10, 0, 0);
        dungeon.RightDoor = Child("RightDoor", t);
        dungeon.RightDoor.transform.localPosition = new Vector3(-10, 0, 0);
        dungeon.ElevatorTweenTypeIn = LeanTweenType.easeInQuad;
        dungeon.ElevatorTweenTypeOut = LeanTweenType.easeOutQuad;
        dungeon.SoundEffectsSource = Child("SoundEffects", t).AddComponent<AudioSource>();
        dungeon.DoorOpenEffect = new AudioClip { name = "door open" };
        dungeon.DoorCloseEffect = new AudioClip { name = "door close" };
        dungeon.DingEffect = new AudioClip { name = "ding" };
        dungeon.Mixer = mixer;
        dungeon.CopperPrefab = Coin("Copper");
        dungeon.SilverPrefab = Coin("Silver");
        dungeon.GoldPrefab = Coin("Gold");
        dungeon.PlatinumPrefab = Coin("Platinum");
        // One prefab per distinct AttackEffect string across every ability of every unit, named by
        // that string: two abilities that both use the same effect share a single prefab.
        dungeon.EffectPrefabs = model.Units.SelectMany(u => u.Abilities).Select(a => a.AttackEffect).Distinct()
            .Select(e => Engine.Prefab(new GameObject(e))).ToList();
        return dungeon;
    }

    static GameObject Coin(string name)
    {
        // Each coin is a prefab carrying a coin effect and a 2D rigidbody, with fixed launch force
        // 300, torque 50 and a two-second lifetime.
        var coin = Engine.Prefab(new GameObject(name + "Coin"));
        var effect = coin.AddComponent<CoinEffect>();
        effect.rb = coin.AddComponent<Rigidbody2D>();
        effect.LaunchForce = 300;
        effect.TorqueForce = 50;
        effect.SecondsBeforeDestroy = 2;
        return coin;
    }

    static void BuildBackground(Transform canvas)
    {
        var driver = Node("Background", canvas).AddComponent<BackgroundAnimationDriver>();
        // Five diggers cycle the "dig" frames and start at once, looping; the two arms use
        // "wiggle" frames and neither play on start nor loop.
        driver.Diggers = Enumerable.Range(1, 5).Select(i => Animator("Digger" + i, driver.transform, "dig", true)).ToArray();
        driver.Arms = Enumerable.Range(1, 2).Select(i => Animator("Arm" + i, driver.transform, "wiggle", false)).ToArray();
    }

    static ImageAnimator Animator(string name, Transform parent, string frames, bool loop)
    {
        var animator = Node(name, parent).AddComponent<ImageAnimator>();
        // Each animator gets three frames named by the prefix and a number, dig1 to dig3 for
        // example, each dwelling between 0.2 and 0.5 seconds.
        animator.Frames = Enumerable.Range(1, 3).Select(i => new ImageAnimator.Frame { Sprite = new Sprite { name = frames + i }, DwellMin = 0.2f, DwellMax = 0.5f }).ToList();
        animator.PlayOnStart = loop;
        animator.Loop = loop;
        return animator;
    }

    static void BuildUnit(Unit unit, Transform parent)
    {
        // Unit views start hidden; the view itself decides when to show.
        var view = View<UnitView>(unit.Id, parent, false);
        var t = view.transform;
        view.Id = unit.Id;
        view.UnitSprite = new Sprite { name = unit.Id + " portrait" };
        view.UnknownSprite = new Sprite { name = "unknown portrait" };
        view.Img_Unit = Node("Img_Unit", t).AddComponent<Image>();
        view.Img_UnlockUnit = Node("Img_UnlockUnit", t).AddComponent<Image>();
        view.Txt_Count = Label("Txt_Count", t);
        view.Txt_Cost = Label("Txt_Cost", t);
        view.Btn_Buy = Button("Btn_Buy", t, view.OnClick_Buy);
        // Unlock and Buy both call OnClick_Buy; they differ only in which button the view shows
        // and in the unlock cost label under the unlock button.
        view.Btn_Unlock = Button("Btn_Unlock", t, view.OnClick_Buy);
        view.Txt_UnlockCost = Label("Txt_UnlockCost", view.Btn_Unlock.transform);
        view.Btn_InstantProcess = Button("Btn_InstantProcess", t, view.OnClick_InstantProcess);
        // The portrait button always asks for the ability with the Id "ability_01", whatever
        // abilities this unit has.
        Button("Btn_Portrait", t, () => view.OnClick_UseAbility("ability_01"));
        foreach (var ability in unit.Abilities)
        {
            // Ability views are children of their unit view, named by ability Id, giving paths
            // such as Canvas/Units/<unitId>/<abilityId>/Btn_Ability.
            var abilityView = View<AbilityView>(ability.Id, t, false);
            abilityView.Id = ability.Id;
            abilityView.Btn_Ability = Button("Btn_Ability", abilityView.transform, abilityView.OnClick_Activate);
            abilityView.Txt_Strength = Label("Txt_Strength", abilityView.transform);
            abilityView.Img_CooldownBar = Node("Img_CooldownBar", abilityView.transform).AddComponent<Image>();
            abilityView.Img_Ability = Node("Img_Ability", abilityView.transform).AddComponent<Image>();
        }
    }

    static void BuildSideMenu(Transform canvas, IdleRpgModel model)
    {
        var menu = View<SideMenuView>("SideMenu", canvas, true);
        var t = menu.transform;
        // The four modals are siblings of the menu under the canvas, not children of it, and all
        // start hidden while the menu itself shows.
        menu.ManagerModal = View<ModalView>("Managers", canvas, false);
        menu.StoreModal = View<StoreView>("Store", canvas, false);
        menu.AchievementsModal = View<ModalView>("Achievements", canvas, false);
        menu.FeedbackModal = View<ModalView>("Feedback", canvas, false);
        Button("Btn_Managers", t, menu.OnClick_Managers);
        Button("Btn_Store", t, menu.OnClick_Store);
        Button("Btn_Achievements", t, menu.OnClick_Achievements);
        Button("Btn_Feedback", t, menu.OnClick_Feedback);
        Toggle("Toggle_Music", t, menu.OnToggle_Music);
        Toggle("Toggle_Sound", t, menu.OnToggle_Sound);
        foreach (ViewBase modal in new ViewBase[] { menu.ManagerModal, menu.StoreModal, menu.AchievementsModal, menu.FeedbackModal })
        {
            // A foreach variable is fresh on each pass in C#, so each close button hides only its
            // own modal.
            Button("Btn_Close", modal.transform, () => modal.Showing = false);
        }
        // The feedback field sits under the Feedback modal, so the type command reaches it at
        // Canvas/Feedback/Txt_FeedbackInputField.
        menu.Txt_FeedbackInputField = Node("Txt_FeedbackInputField", menu.FeedbackModal.transform).AddComponent<InputField>();
        Button("Btn_Send", menu.FeedbackModal.transform, menu.OnClick_SendFeedback);

        var store = menu.StoreModal.gameObject.AddComponent<StoreController>();
        // Select with an index runs once per unit, and ToArray forces it to run now: the first
        // unit makes button Btn_Page1, which passes page 0, along with the one page that starts
        // shown. Each button's lambda captures its own page argument.
        menu.StoreModal.Pages = model.Units.Select((unit, page) =>
        {
            Button("Btn_Page" + (page + 1), menu.StoreModal.transform, () => store.OnClick_PageSelect(page));
            return BuildStorePage(unit, menu.StoreModal.transform, page == 0);
        }).ToArray();

        foreach (var unit in model.Units)
        {
            // Manager rows and achievement overviews are both named by unit Id, but under
            // different modals, so their paths do not collide.
            var manager = Node(unit.Id, menu.ManagerModal.transform).AddComponent<ManagerView>();
            manager.IndustryId = unit.Id;
            manager.Txt_ManagerName = Label("Txt_ManagerName", manager.transform);
            manager.Txt_ManagerCost = Label("Txt_ManagerCost", manager.transform);
            manager.Btn_HireManager = Button("Btn_HireManager", manager.transform, manager.OnClick_Manager);

            var overview = Node(unit.Id, menu.AchievementsModal.transform).AddComponent<AchievementOverviewUI>();
            overview.IndustryId = unit.Id;
            overview.AchievementGrid = Node("Grid", overview.transform).transform;
            // Each unit gets its own pip prefab, created as a parentless node and given an image.
            overview.AchievementPipPrefab = Engine.Prefab(Node("Pip", null));
            overview.AchievementPipPrefab.AddComponent<Image>();
        }
    }

    static CharacterStoreView BuildStorePage(Unit unit, Transform parent, bool first)
    {
        // A store page starts shown only when it is the first page, matching Btn_Page1.
        var page = View<CharacterStoreView>(unit.Id, parent, first);
        var t = page.transform;
        page.UnitId = unit.Id;
        page.Txt_Name = Label("Txt_Name", t);
        page.Txt_Level = Label("Txt_Level", t);
        page.Txt_Xp = Label("Txt_Xp", t);
        page.Img_Unit = Node("Img_Unit", t).AddComponent<Image>();
        page.Txt_CurrentMoney = Node("Txt_CurrentMoney", t).AddComponent<TextMeshProUGUI>();
        foreach (var ability in unit.Abilities)
        {
            var current = Node(ability.Id, t).AddComponent<CurrentUpgradeView>();
            var c = current.transform;
            current.UnitId = unit.Id;
            current.AbilityId = ability.Id;
            current.Img_CurrentUpgrade = Node("Img_CurrentUpgrade", c).AddComponent<Image>();
            current.Txt_Damage = Label("Txt_Damage", c);
            current.Txt_CooldownTime = Label("Txt_CooldownTime", c);
            current.Txt_CritData = Label("Txt_CritData", c);
            current.Img_NextUpgrade = Node("Img_NextUpgrade", c).AddComponent<Image>();
            current.Txt_NextUpgradeName = Label("Txt_NextUpgradeName", c);
            current.Txt_NextUpgradeEffect = Label("Txt_NextUpgradeEffect", c);
            current.Txt_Cost = Node("Txt_Cost", c).AddComponent<TextMeshProUGUI>();
            current.Btn_Buy = Button("Btn_Buy", c, current.OnClick_Buy);
            // The locked overlay gets its own CanvasGroup, so setting its alpha to 0 hides its
            // labels from Host.Screen, and a non-interactable or non-blocking group stops clicks
            // beneath it.
            current.AbilityLocked = Node("AbilityLocked", c, true);
            Label("Txt_Locked", current.AbilityLocked.transform, "Locked");
            current.Txt_LevelRequirement = Label("Txt_LevelRequirement", current.AbilityLocked.transform);
            foreach (var upgrade in ability.Upgrades)
            {
                var view = Node(upgrade.Id, c).AddComponent<UpgradeView>();
                view.UnitId = unit.Id;
                view.AbilityId = ability.Id;
                view.UpgradeId = upgrade.Id;
                view.Txt_UpgradeName = Label("Txt_UpgradeName", view.transform);
                view.Txt_UpgradeCost = Node("Txt_UpgradeCost", view.transform).AddComponent<TextMeshProUGUI>();
                view.Btn_BuyUpgrade = Button("Btn_BuyUpgrade", view.transform, view.OnClick_Upgrade);
                view.Img_Obtained = Node("Img_Obtained", view.transform).AddComponent<Image>();
                // Each upgrade's obtained image always carries the "obtained" sprite; Host.Screen
                // shows the image only while the Image is enabled.
                view.Img_Obtained.sprite = new Sprite { name = "obtained" };
            }
        }
        return page;
    }

    /// <summary>
    /// UI nodes get a RectTransform before they are parented. A null parent leaves the object at
    /// the root, where Host.Roots finds it. Passing false to SetParent keeps the node's local
    /// values rather than its world position.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool canvasGroup = false)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (canvasGroup) go.AddComponent<CanvasGroup>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Non-UI children keep a plain Transform; Dungeon positions its parts through localPosition
    /// instead.
    /// </summary>
    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T View<T>(string name, Transform parent, bool showOnStart) where T : ViewBase
    {
        var view = Node(name, parent).AddComponent<T>();
        // ShowOnStart is set before the scene's first frame, which is when a view reads it.
        view.ShowOnStart = showOnStart;
        return view;
    }

    /// <summary>
    /// Labels default to empty text, and Host.Screen omits empty texts, so an unset label prints
    /// nothing until a view writes to it.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Node(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var button = Node(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void Toggle(string name, Transform parent, UnityAction<bool> onValueChanged)
    {
        // The listener receives the new value; Host.Click flips isOn, and in Unity a changed isOn
        // fires onValueChanged, so a typed click reaches OnToggle_Music or OnToggle_Sound.
        Node(name, parent).AddComponent<Toggle>().onValueChanged.AddListener(onValueChanged);
    }
}
