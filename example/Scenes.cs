/*
 * Builds, from code, the objects of the two scenes and the prefabs that Player hands out by path.
 * Register must run before scene 0 loads. It registers the prefab builders first, which also sets
 * _friendRow for BuildMenu, and then the two scene builders. Each builder creates objects with
 * Make and Add, wires the references between scripts by hand, and then calls Fill, which adds
 * blank children for the UI fields still unset. Fill skips fields that already hold a value, so
 * the hand wiring has to come before it.
 */
using System;
using System.Reflection;
using Spine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs that the Unity editor would hold, built from code: scene 0 is the menu
/// with its splash, scene 1 the game. Art is blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The friend-row prefab, registered without a path and set by RegisterPrefabs; BuildMenu hands
    /// it to the friend list, so RegisterPrefabs must run before the menu is built.
    /// </summary>
    static GameObject _friendRow;

    public static void Register()
    {
        RegisterPrefabs();
        Player.RegisterScene(0, BuildMenu);
        Player.RegisterScene(1, BuildGame);
    }

    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // Parenting comes first, then activation. An object made with active false stays inactive,
        // so the Awake of scripts added to it waits until something activates it.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Gives each unassigned UI field of the component a blank child object named after the field,
    /// and each sprite a blank placeholder; the fields named in keepNull stay unassigned.
    /// </summary>
    static T Fill<T>(T component, params string[] keepNull) where T : Component
    {
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // A Sprite array keeps its length and only its null slots get placeholders, named
            // after the field plus the index (sprites2 for slot 2 of sprites); this happens even
            // for fields named in keepNull. A null array stays null, since no branch below handles
            // that type.
            if (f.GetValue(component) is Sprite[] sprites)
            {
                for (int i = 0; i < sprites.Length; i++) sprites[i] = sprites[i] ?? new Sprite { name = f.Name + i };
                continue;
            }
            if (f.GetValue(component) != null || Array.IndexOf(keepNull, f.Name) >= 0) continue;
            Type t = f.FieldType;
            if (t == typeof(Sprite)) f.SetValue(component, new Sprite { name = f.Name });
            else if (t == typeof(GameObject)) f.SetValue(component, Make(f.Name, component.transform));
            else if (t == typeof(Transform) || t == typeof(RectTransform)) f.SetValue(component, Make(f.Name, component.transform).transform);
            else if (t == typeof(Text) || t == typeof(Image) || t == typeof(InputField) || t == typeof(Toggle) || t == typeof(AudioSource))
            {
                // Each new component sits on its own child named after the field. Public fields of
                // any type not listed in these branches stay null.
                f.SetValue(component, Make(f.Name, component.transform).AddComponent(t));
            }
        }
        return component;
    }

    static Component AddComponent(this GameObject go, Type t)
    {
        // Add<T> needs the type at compile time; this calls the parameterless generic AddComponent
        // through reflection, with the field's type known only at run time.
        return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(t).Invoke(go, null);
    }

    static void RegisterPrefabs()
    {
        Player.RegisterPrefab("Prefabs/Cell", () =>
        {
            GameObject cell = new GameObject("Cell");
            cell.AddComponent<Image>();
            cell.AddComponent<CellScript>();
            return cell;
        });
        Player.RegisterPrefab("Prefabs/Particle", () => new GameObject("Particle").AddComponent<ParticleSystem>().gameObject);
        Player.RegisterPrefab("Particle/ParticleSnow", () => new GameObject("ParticleSnow").AddComponent<ParticleSystem>().gameObject);
        Player.RegisterPrefab("Particle/ParticleSnow2", () => new GameObject("ParticleSnow2").AddComponent<ParticleSystem>().gameObject);
        // Block prefabs 0 through 30, 31 in all.
        for (int i = 0; i <= 30; i++)
        {
            // The copy gives each builder its own id. A for loop's variable is one variable shared
            // by every iteration, so capturing i would give every block the value 31 that the loop
            // ends on.
            int id = i;
            Player.RegisterPrefab("Prefabs/Blocks/Block" + id, () =>
            {
                GameObject block = new GameObject("Block" + id);
                block.AddComponent<BlockScript>().idBlock = id;
                block.AddComponent<BoxCollider2D>();
                Add<Image>("Cell", block.transform);
                return block;
            });
        }
        Player.RegisterPrefab("Prefabs/HelpMe", () =>
        {
            HelpMeScript help = new GameObject("HelpMe").AddComponent<HelpMeScript>();
            // The two gem texts sit under Gems and are assigned before Fill, so Fill leaves them
            // there instead of making children at the root.
            Transform gems = Make("Gems", help.transform).transform;
            help._myDiamondNeed = Add<Text>("_myDiamondNeed", gems);
            help._myDiamondHave = Add<Text>("_myDiamondHave", gems);
            return Fill(help).gameObject;
        });
        Player.RegisterPrefab("Prefabs/Shop", () => Fill(new GameObject("Shop").AddComponent<ShopDiamondScript>()).gameObject);
        Player.RegisterPrefab("FB/ItemLeaderBoard", () => Fill(new GameObject("ItemLeaderBoard").AddComponent<LeaderBoardItem>()).gameObject);
        _friendRow = Player.RegisterPrefab(null, () => Fill(new GameObject("ItemFriendGift").AddComponent<ItemFriendGift>()).gameObject);
    }

    static void BuildMenu()
    {
        SoundController sound = new GameObject("Sound").AddComponent<SoundController>();
        sound.audios = new AudioSource[6];
        // Six sources, indices 0 to 5, each on its own child.
        for (int i = 0; i < 6; i++) sound.audios[i] = Add<AudioSource>("Audio" + i, sound.transform);

        Transform canvas = new GameObject("Canvas").transform;
        GameObject page = Make("MenuPage", canvas, false);
        GameObject menuObject = Make("Menu", canvas, false);
        // Left unparented because DontDestroyOnLoad in its Awake applies only to root objects. It
        // is created inactive, so Awake, which registers the listener name that AppLovin looks up
        // with GameObject.Find, runs only once something activates it; until then ad reports find
        // no listener.
        GameObject applovin = Make("ApplovinController", null, false);
        applovin.AddComponent<ApplovinController>();
        FirstAdsScript splash = Add<FirstAdsScript>("Splash", canvas);
        splash.gamePlay = page;
        splash.controlelr = menuObject;
        splash._applovinObject = applovin;
        Fill(splash);

        GameObject settings = Make("Settings", page.transform, false);
        LeaderBoardController leaderBoard = Fill(Add<LeaderBoardController>("LeaderBoard", page.transform, false));

        FreeGemsScript treasure = Add<FreeGemsScript>("Treasure", page.transform, false);
        FriendGiftController friends = Add<FriendGiftController>("FriendTab", treasure.transform);
        friends._itemPrefabs = _friendRow;
        friends._itemParents = Make("Rows", friends.transform).transform;
        // One child serves both as the parent of the rows and as the view.
        friends._transformView = (RectTransform)friends._itemParents;
        friends._myMessageNotify = Fill(Add<CustomTextMessage>("Notify", friends.transform, false));
        Fill(friends);
        treasure.friendO = friends.gameObject;
        treasure.dailyO = Make("DailyTab", treasure.transform);
        treasure._mychest = Add<SkeletonAnimation>("Chest", treasure.dailyO.transform);
        Fill(treasure);

        MoreGemsScript moreGems = Add<MoreGemsScript>("MoreGems", page.transform, false);
        moreGems._treasurePanel = treasure.gameObject;
        Fill(moreGems);

        GameObject wheelPanel = Make("WheelPanel", page.transform, false);
        SpinAwardMove reward = Fill(Add<SpinAwardMove>("Reward", wheelPanel.transform));
        SpinWheel wheel = Add<SpinWheel>("Wheel", Make("WheelFrame", wheelPanel.transform).transform);
        wheel.Reward = reward;
        // Reward was filled on the line before, so its _txtMessage already exists and the wheel
        // shares that same Text.
        wheel._txtReward = reward._txtMessage;
        wheel._myChilds = new Transform[8];
        for (int i = 0; i < 8; i++) wheel._myChilds[i] = Make("Prize" + i, wheel.transform).transform;
        Fill(wheel);

        MainMenuScript menu = menuObject.AddComponent<MainMenuScript>();
        // Six panel slots; the third holds no panel in this scene and stays null.
        menu._mainObjects = new GameObject[] { settings, leaderBoard.gameObject, null, treasure.gameObject, moreGems.gameObject, wheelPanel };
        menu._myChangeName = Add<InputField>("NameField", settings.transform);
        menu._myMussicSettingOn = Make("MusicOn", settings.transform);
        menu._myMussicSettingOff = Make("MusicOff", settings.transform);
        Fill(menu);
        // Set after Fill because the menu is built only here; MainMenuScript is not a type Fill
        // supplies, so the field was still null until this line.
        moreGems._mainMenu = menu;
    }

    static void BuildGame()
    {
        Transform canvas = new GameObject("Canvas").transform;
        GameObject page = Make("GamePage", canvas);
        CellsManager cells = Fill(Add<CellsManager>("Board", page.transform));
        GenerateTemplateBlocks blocks = Add<GenerateTemplateBlocks>("Blocks", page.transform);

        GameController game = Add<GameController>("Game", canvas);
        game._generates = blocks;
        game.panelGamePage = page;
        // The game's panels start inactive on the canvas, outside GamePage.
        game.panelOver = Fill(Add<GameOverController>("GameOver", canvas, false)).gameObject;
        game.panelSetting = Fill(Add<SettingController>("GameSettings", canvas, false)).gameObject;
        game.panelRanking = Fill(Add<LeaderBoardController>("Ranking", canvas, false)).gameObject;
        game.panelAsk = Add<PopupAskScript>("Ask", canvas, false).gameObject;
        game._panelLoading = Fill(Add<Loading>("Loading", canvas, false)).gameObject;
        game.MagicBlock = Make("Magic", page.transform, false);
        // Looked up by the same path under which RegisterPrefabs registered the cell builder.
        game._cellPrefabs = Resources.Load<GameObject>("Prefabs/Cell");
        // panelSaveMe and _myShop stay null; Fill supplies the game's other unset fields.
        Fill(game, "panelSaveMe", "_myShop");
    }
}
