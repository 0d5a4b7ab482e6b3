// The game's scenes and data, built in code as the scene files held them: placeholder values,
// blank art, and every UI event wired to the method it calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Scenes
{
    /// <summary>
    /// Name registry of every object built as a prefab or data item; it is static, Host's call
    /// command resolves object arguments through it, and a later object with the same name replaces
    /// the earlier entry.
    /// </summary>
    static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
    /// <summary>
    /// Unknown names give null rather than throwing.
    /// </summary>
    public static GameObject Asset(string name) => assets.TryGetValue(name, out GameObject g) ? g : null;

    /// <summary>
    /// Set once by BuildData and then read by each scene builder, so each scene load wires these
    /// same prefab and item objects rather than new copies.
    /// </summary>
    GameObject classPrefab, playFabPrefab, zombie, bot;
    wepItem[] guns;
    skinItem[] sharedSkins;
    SkinItem[] characterSkins;
    ArmorItem[] armor;
    NetworkCar[] cars;
    mapItem[] maps;
    rankItem[] ranks;
    cosmeticItem[] cosmetics;
    Transform[] brickLevels;

    public Scenes()
    {
        // Both registries are static, so they are emptied before BuildData refills them; otherwise
        // items of an earlier Scenes would still answer lookups.
        assets.Clear();
        Resources.Assets.Clear();
        // BuildData runs before any builder is registered, since the builders read the fields it
        // sets.
        BuildData();
        SceneManager.Register("Lobby", BuildLobby);
        SceneManager.Register("Bricks", BuildBricks);
        SceneManager.Register("Ball", BuildBall);
        // BuildMap is the fallback; no builder is registered under the names Desert and City that
        // the map items hold as levelToLoad.
        SceneManager.RegisterFallback(BuildMap);
    }

    public void LoadLobby() => SceneManager.LoadNow("Lobby");

    // ---------- helpers ----------

    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // SetParent with false keeps the new object at zero local position under its parent
        // instead of preserving a world position.
        if (parent) g.transform.SetParent(parent, false);
        // The active flag is set last, so callers can build an object inactive and wake it once it
        // is set up.
        g.SetActive(active);
        return g;
    }

    static GameObject Prefab(string name)
    {
        GameObject g = Engine.NewAsset(name);
        // Recording the name lets Asset and Host's call command find it; a repeated name
        // overwrites the earlier entry.
        assets[name] = g;
        return g;
    }

    /// <summary>Builds a component on an inactive object, sets it up and fills what the scene leaves unset, then wakes it.</summary>
    static T Make<T>(string name, Transform parent, Action<T> setup = null, string panel = null) where T : Component
    {
        // The object starts inactive, so the component's Awake and OnEnable do not run before
        // setup and Fill have set its fields.
        GameObject g = Obj(name, parent, false);
        T c = g.AddComponent<T>();
        setup?.Invoke(c);
        Fill(c, panel);
        // Activating last wakes the component with every reference in place; Lobby's BusyPanel,
        // for one, is set before Lobby wakes.
        g.SetActive(true);
        return c;
    }

    static T Child<T>(Transform parent, string name, string text = null) where T : Component
    {
        GameObject g = Obj(name, parent);
        T c = g.AddComponent<T>();
        // Buttons, input fields and dropdowns get a child named Text; a button's text defaults to
        // its own name, so Child<Button>(p, "OK") reads OK, while input and dropdown text starts
        // empty.
        if (c is Button || c is InputField || c is Dropdown) Obj("Text", g.transform).AddComponent<Text>().text = text ?? (c is Button ? name : "");
        if (c is Text t) t.text = text ?? "";
        // The Text child is linked as the component that shows the input's or dropdown's value.
        if (c is InputField i) i.textComponent = i.GetComponentInChildren<Text>();
        if (c is Dropdown d) d.captionText = d.GetComponentInChildren<Text>();
        return c;
    }

    static Button Button(Transform parent, string label, Object target, string method, object arg = null)
    {
        Button b = Child<Button>(parent, label, label);
        // The label is both object name and text, so Host.Click finds it either way; arg is handed
        // to AddPersistent with the call.
        b.onClick.AddPersistent(target, method, arg);
        return b;
    }

    /// <summary>A button whose label is its own Text, found even while its panel is hidden.</summary>
    static GameObject TextButton(Transform parent, string label, Object target, string method)
    {
        // Button and Text share one object, so Host.Label finds the object's own Text and no child
        // is needed.
        GameObject g = Obj(label, parent);
        g.AddComponent<Button>().onClick.AddPersistent(target, method);
        g.AddComponent<Text>().text = label;
        return g;
    }

    /// <summary>
    /// Only the name is set on the new object.
    /// </summary>
    static T Blank<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>
    /// Gives every unset UI or art reference of c a blank placeholder: a child object (under the
    /// panel field if given, a container under the panel it is named after) or a blank asset.
    /// </summary>
    static void Fill(Component c, string panel = null)
    {
        // Serialized fields are the public ones and those marked SerializeField; GameObject fields
        // sort first, so panels and containers exist before the fields Parent places under them
        // are filled.
        FieldInfo[] fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).OrderBy(f => f.FieldType == typeof(GameObject) ? 0 : 1).ToArray();
        Transform Parent(string field)
        {
            foreach (FieldInfo f in fields)
                if (field != f.Name && field.StartsWith(f.Name) && f.FieldType == typeof(GameObject) && f.GetValue(c) is GameObject g && g && field.EndsWith("Container")) return g.transform;
            // Otherwise the object goes under the panel field, except the panel itself, when that
            // is set, else under c's own object; an unset panel field, being a GameObject, is made
            // first under c. fields.First requires panel to name one of c's fields.
            return panel != null && field != panel && fields.First(f => f.Name == panel).GetValue(c) is GameObject p && p ? p.transform : c.transform;
        }
        foreach (FieldInfo f in fields)
        {
            // Only null or destroyed references are filled; fields of types no branch handles,
            // value types included, stay as they are.
            if (f.GetValue(c) is Object o && o) continue;
            Type t = f.FieldType;
            object value = null;
            if (t == typeof(GameObject)) value = Obj(f.Name, Parent(f.Name));
            else if (t == typeof(Transform) || t == typeof(RectTransform)) value = Obj(f.Name, Parent(f.Name)).transform;
            else if (t == typeof(LayoutGroup)) value = Child<VerticalLayoutGroup>(Parent(f.Name), f.Name);
            else if (t == typeof(Dropdown))
            {
                Dropdown d = Child<Dropdown>(Parent(f.Name), f.Name);
                // Eight options, 0 to 7, give indexes 0 to 7 a caption Dump can print; this branch
                // must precede the general UnityEngine one, which would make a dropdown with no
                // options.
                for (int i = 0; i < 8; i++) d.options.Add(new Dropdown.OptionData(i.ToString()));
                value = d;
            }
            else if (typeof(Component).IsAssignableFrom(t) && t.Namespace != null && t.Namespace.StartsWith("UnityEngine")) value = Child(Parent(f.Name), f.Name, t);
            else if (t == typeof(Texture) || t == typeof(Texture2D)) value = Blank<Texture2D>(f.Name);
            else if (t == typeof(Material)) value = Blank<Material>(f.Name);
            else if (t == typeof(AudioClip)) value = Blank<AudioClip>(f.Name);
            else if (t == typeof(GUISkin)) value = Blank<GUISkin>(f.Name);
            if (value != null) f.SetValue(c, value);
        }
    }

    /// <summary>
    /// Reflection picks the generic Child&lt;T&gt; by its (Transform, string, string) signature,
    /// which tells it apart from this overload, and closes it over t; the null text leaves Text
    /// empty and labels a button with its name.
    /// </summary>
    static Component Child(Transform parent, string name, Type t) =>
        (Component)typeof(Scenes).GetMethod(nameof(Child), BindingFlags.Static | BindingFlags.NonPublic, new[] { typeof(Transform), typeof(string), typeof(string) })
            .MakeGenericMethod(t).Invoke(null, new object[] { parent, name, null });

    static void Wire(UnityEventBase e, Object target, string method)
    {
        // Clearing first leaves this method as the event's only persistent call, whatever was
        // there before.
        e.persistentCalls.Clear();
        e.AddPersistent(target, method);
    }

    // ---------- game data ----------

    T Item<T>(string name, Action<T> setup) where T : Component
    {
        // Items are registered assets, not scene objects, and skip Fill, so setup alone sets their
        // fields.
        GameObject g = Prefab(name);
        T c = g.AddComponent<T>();
        setup(c);
        return c;
    }

    GameObject Attachment(string name, AttachType type, Quality quality, int cost, Currency cur, Action<attachItem> stats)
    {
        // Skins become skinItem, which the assignment shows derives from attachItem, each with its
        // own blank material; every other type is a plain attachItem.
        attachItem a = type == AttachType.skin ? Item<skinItem>(name, s => s.material = Blank<Material>(name)) : Item<attachItem>(name, x => { });
        // displayName is the upper-cased name, so redDot shows as REDDOT.
        a.prefabName = name; a.displayName = name.ToUpperInvariant(); a.type = type; a.quality = quality;
        a.cost = cost; a.cur = cur; a.icon = Blank<Texture2D>(name);
        // stats runs last, so it can override anything set above.
        stats(a);
        return a.gameObject;
    }

    wepItem Gun(string name, ClassWeapoon cls, Quality quality, int cost, Currency cur, bool sniper, float accuracy, float rate, float range, int min, int max, int clip, int mags, GameObject[] attachments, skinItem[] skins)
    {
        wepItem w = Item<wepItem>(name, x => { });
        // Each gun prefab carries skinMan, attachMan and a renderer with its own blank material.
        w.gameObject.AddComponent<skinMan>();
        w.gameObject.AddComponent<attachMan>();
        w.gameObject.AddComponent<MeshRenderer>().material = Blank<Material>(name);
        w.prefabName = name; w.displayName = name.ToUpperInvariant(); w.description = "The " + name + "."; w.descriptionRU = name;
        w.icon = Blank<Texture2D>(name); w.classWep = cls; w.quality = quality; w.cost = cost; w.cur = cur; w.isSniper = sniper;
        w.accuracy = accuracy; w.rateOfFire = rate; w.range = range; w.minDamage = min; w.maxDamage = max; w.clipSize = clip; w.magazines = mags;
        // classFor points at classPrefab, so BuildData must create classPrefab before calling Gun.
        w.classFor = classPrefab;
        // One shared list is split by type into four slots; skin attachments fall in none, since
        // skins come through the skins argument.
        w.barrelAttachments = attachments.Where(a => a.GetComponent<attachItem>().type == AttachType.barrel).ToArray();
        w.sightAttachments = attachments.Where(a => a.GetComponent<attachItem>().type == AttachType.sight).ToArray();
        w.gearAttachments = attachments.Where(a => a.GetComponent<attachItem>().type == AttachType.gear).ToArray();
        w.magazineAttachments = attachments.Where(a => a.GetComponent<attachItem>().type == AttachType.magazine).ToArray();
        w.customSkins = skins;
        return w;
    }

    void BuildData()
    {
        // Tuples are full name, abbreviation and XP needed, rising 0, 50, 150, 400, 1000.
        ranks = new[] { ("Recruit", "RCT", 0), ("Private", "PVT", 50), ("Corporal", "CPL", 150), ("Sergeant", "SGT", 400), ("Lieutenant", "LT", 1000) }
            .Select(r => new rankItem { rankName = r.Item1, abbreviation = r.Item2, xp = r.Item3, icon = Blank<Texture2D>(r.Item1) }).ToArray();

        // Tuples are name, cost and currency; Default costs 0 gold, Urban 5 crystals.
        characterSkins = new[] { ("Default", 0, Currency.Gold), ("Desert", 300, Currency.Gold), ("Urban", 5, Currency.Crystals) }
            .Select(s => Item<SkinItem>(s.Item1, k => { k.Name = s.Item1; k.cost = s.Item2; k.cur = s.Item3; k.SkinMaterial = Blank<Material>(s.Item1); })).ToArray();
        // Tuple order is name, class, cost, currency, AddHealth, Protection and Weighth, so
        // Helmet1 gives 20 health and 10 protection at weight 5.
        armor = new[] { ("Helmet1", ArmorClass.Helmet, 200, Currency.Gold, 20, 10, 5), ("Helmet2", ArmorClass.Helmet, 8, Currency.Crystals, 30, 20, 8),
                        ("Chip1", ArmorClass.Neurostimulants, 150, Currency.Gold, 10, 5, 1), ("Vest1", ArmorClass.ArmorBody, 400, Currency.Gold, 50, 30, 15) }
            .Select(a => Item<ArmorItem>(a.Item1, x => { x.Name = a.Item1; x.armorClass = a.Item2; x.cost = a.Item3; x.cur = a.Item4; x.AddHealth = a.Item5; x.Protection = a.Item6; x.Weighth = a.Item7; x.icon = Blank<Texture2D>(a.Item1); })).ToArray();

        classPrefab = Prefab("Infantry");
        // The class prefab is tagged Player and gets the same skin and armor lists as the lobby's
        // demo player.
        classPrefab.tag = "Player";
        classPrefab.AddComponent<PhotonView>();
        classPrefab.AddComponent<AudioSource>();
        classPrefab.AddComponent<MeshRenderer>();
        cosmeticMan cm = classPrefab.AddComponent<cosmeticMan>();
        cm.cosmetics = characterSkins;
        cm.Equipments = armor;

        // Each lambda sets only the stats that attachment changes: compensator sets minDamage and
        // maxDamage to 5, extMag sets clipSize 10 and magazines 1.
        GameObject[] attachments =
        {
            Attachment("silencer", AttachType.barrel, Quality.Base, 100, Currency.Gold, a => { a.accuracy = 0.05f; a.range = 20; }),
            Attachment("compensator", AttachType.barrel, Quality.Prof, 3, Currency.Crystals, a => { a.accuracy = 0.1f; a.minDamage = 5; a.maxDamage = 5; }),
            Attachment("redDot", AttachType.sight, Quality.Base, 80, Currency.Gold, a => a.accuracy = 0.05f),
            Attachment("scope", AttachType.sight, Quality.Legend, 6, Currency.Crystals, a => a.range = 200),
            Attachment("grip", AttachType.gear, Quality.Base, 60, Currency.Gold, a => a.rateOfFire = 0.02f),
            Attachment("extMag", AttachType.magazine, Quality.Prof, 120, Currency.Gold, a => { a.clipSize = 10; a.magazines = 1; }),
            Attachment("goldMag", AttachType.magazine, Quality.Secret, 50, Currency.Crystals, a => a.magazines = 2),
        };
        // Skins are attachments of type skin, read back as their skinItem component.
        skinItem Skin(string n, Quality q, int cost, Currency cur) => Attachment(n, AttachType.skin, q, cost, cur, a => { }).GetComponent<skinItem>();
        sharedSkins = new[] { Skin("camo", Quality.Base, 150, Currency.Gold), Skin("tiger", Quality.Legend, 10, Currency.Crystals) };
        skinItem rifleGold = Skin("rifleGold", Quality.Prof, 5, Currency.Crystals);
        skinItem sniperIce = Skin("sniperIce", Quality.Prof, 5, Currency.Crystals);
        skinItem glockRed = Skin("glockRed", Quality.Base, 100, Currency.Gold);

        // After the currency come sniper flag, accuracy, rate of fire, range, min and max damage,
        // clip size and magazines: rifle is free with 30 rounds and 4 magazines, and sniper takes
        // every attachment but grip, leaving its gear slot empty.
        guns = new[]
        {
            Gun("rifle", ClassWeapoon.Infantry, Quality.Base, 0, Currency.Gold, false, 0.25f, 0.1f, 300, 30, 45, 30, 4, attachments, new[] { rifleGold }),
            Gun("sniper", ClassWeapoon.Infantry, Quality.Prof, 5, Currency.Crystals, true, 0.05f, 0.8f, 800, 80, 120, 5, 5, attachments.Where(a => a.name != "grip").ToArray(), new[] { sniperIce }),
            Gun("shotgun", ClassWeapoon.Infantry, Quality.Base, 300, Currency.Gold, false, 0.5f, 0.5f, 100, 40, 90, 8, 5, new GameObject[0], new skinItem[0]),
            Gun("goldgun", ClassWeapoon.Infantry, Quality.Secret, 999, Currency.Crystals, false, 0.1f, 0.1f, 400, 60, 90, 40, 6, new GameObject[0], new skinItem[0]),
            Gun("glock", ClassWeapoon.Secondary, Quality.Base, 50, Currency.Gold, false, 0.3f, 0.3f, 100, 15, 25, 12, 3, attachments.Where(a => a.name == "silencer").ToArray(), new[] { glockRed }),
            Gun("deagle", ClassWeapoon.Secondary, Quality.Prof, 250, Currency.Gold, false, 0.2f, 0.5f, 150, 35, 60, 7, 4, new GameObject[0], new skinItem[0]),
        };

        // The eye and the player's own head are one point, so the player's shot never hits it.
        GameObject fpsCam = Obj("FpsCam", classPrefab.transform);
        fpsCam.transform.localPosition = new Vector3(0, 1, 0);
        fpsCam.AddComponent<wepManager>();
        gunScript gun = Obj("Gun", fpsCam.transform).AddComponent<gunScript>();
        // The starting gun holds the rifle with a full clip of 30.
        gun.wep = guns[0];
        gun.ammo = guns[0].clipSize;
        Obj("Head", classPrefab.transform).AddComponent<BoxCollider>().transform.localPosition = fpsCam.transform.localPosition;
        characterControls cc = classPrefab.AddComponent<characterControls>();
        cc.fpsCam = fpsCam;
        PlayerGUI gui = classPrefab.AddComponent<PlayerGUI>();
        // Head is found by name, the collider made above at the camera's point.
        gui.head = classPrefab.transform.Find("Head").GetComponent<Collider>();
        gui.bloodyScreens = new Texture[] { Blank<Texture2D>("blood") };
        gui.killStreaksInOrder = new[] { Blank<AudioClip>("doubleKill"), Blank<AudioClip>("tripleKill") };
        // One inactive child per armor item, named as the item, as the lobby's demo player also
        // gets.
        foreach (ArmorItem a in armor) Obj(a.Name, classPrefab.transform, false);

        cosmetics = new[] { Item<cosmeticItem>("hat", c => c.prefabName = "hat") };

        // Upgrades are registered items shared by every car through AllAwalAttachments.
        attachCarItem Upgrade(string n, CarAttachType type, int cost, Currency cur) =>
            Item<attachCarItem>(n, u => { u.prefabName = n; u.displayName = n.ToUpperInvariant(); u.type = type; u.cost = cost; u.cur = cur; u.icon = Blank<Texture2D>(n); });
        attachCarItem[] upgrades = { Upgrade("minigun", CarAttachType.weapon, 300, Currency.Gold), Upgrade("rockets", CarAttachType.weapon, 8, Currency.Crystals), Upgrade("plating", CarAttachType.armor, 200, Currency.Gold) };
        NetworkCar Car(string n, int cost, Currency cur, int life, int repair, Currency repairCur) => Item<NetworkCar>(n, c =>
        {
            c.prefabName = n; c.displayName = n.ToUpperInvariant(); c.icon = Blank<Texture2D>(n); c.Cost = cost; c.CostCurrency = cur;
            c.Life = life; c.RepairCost = repair; c.RepairCurrency = repairCur; c.AllAwalAttachments = upgrades;
            // Each car prefab gets a CarWep with a full 50-round clip.
            CarWep w = c.gameObject.AddComponent<CarWep>(); w.clipSize = 50; w.ammo = 50;
        });
        cars = new[] { Car("jeep", 0, Currency.Gold, 100, 20, Currency.Gold), Car("tank", 5, Currency.Crystals, 300, 2, Currency.Crystals) };

        GameModes[] allModes = (GameModes[])Enum.GetValues(typeof(GameModes));
        // Map prefabs are named MapDesert and MapCity while levelToLoad holds Desert and City;
        // each allows every GameModes value, and its Button has no call until BuildLobby wires it
        // to ServerPanel.SelectMap.
        maps = new[] { "Desert", "City" }.Select(n => Item<mapItem>("Map" + n, m =>
        {
            m.levelToLoad = n; m.AllowGameModes = allModes;
            m.gameObject.AddComponent<Button>();
            // The Text child labels the map button, so Host.Click finds it as Desert or City.
            Obj("Text", m.transform).AddComponent<Text>().text = n;
        })).ToArray();

        // The Awards list holds the award prefabs, named AwardFirst Blood and so on, with the
        // plain name as NameAwardEN.
        Resources.Assets["Awards"] = new[] { "First Blood", "Sharpshooter", "Veteran" }
            .Select(n => (Object)Item<Award>("Award" + n, a => a.NameAwardEN = n).gameObject).ToList();

        playFabPrefab = Prefab("PlayFab");
        // PFab and VersionControl ride on the prefab Lobby receives as PlayFabGO.
        playFabPrefab.AddComponent<PFab>();
        playFabPrefab.AddComponent<VersionControl>().UpdateURL = "market://details?id=com.example.app";

        zombie = Prefab("Zombie");
        bot = Prefab("Bot");
        // Zombie and bot prefabs are built alike, each with a network view and character controls.
        foreach (GameObject b in new[] { zombie, bot })
        {
            b.AddComponent<PhotonView>();
            b.AddComponent<characterControls>();
            // The body's collider is the object's own, the head's above it.
            b.AddComponent<BoxCollider>();
            // The head collider sits two units above the body's.
            Obj("Head", b.transform).AddComponent<BoxCollider>().transform.localPosition = new Vector3(0, 2, 0);
        }

        // Level i holds i + 2 bricks, so Level1 has Brick0 to Brick2 and Level9 has 11; array
        // index 0 is Level1.
        brickLevels = Enumerable.Range(1, 9).Select(i =>
        {
            GameObject level = Prefab("Level" + i);
            for (int b = 0; b < i + 2; b++) Obj("Brick" + b, level.transform);
            return level.transform;
        }).ToArray();
    }

    GameObject ShopRowPrefab<T>(string name, Action<T> setup) where T : Component
    {
        GameObject row = Prefab(name);
        T item = row.AddComponent<T>();
        // The name comes first, so it is the label of the row's own button.
        foreach (string f in new[] { "NameField", "PriceField", "Description", "Sniper", "quality" })
            item.GetType().GetField(f)?.SetValue(item, Child<Text>(row.transform, f));
        // The row's own button previews the item.
        row.AddComponent<Button>().onClick.AddPersistent(item, "PreviewThisItem");
        // ByButton and SelectButton are looked up with no null check, so T must declare both; Buy
        // and Equip call BuyThisItem and SelectThisItem on the item.
        item.GetType().GetField("ByButton").SetValue(item, Button(row.transform, "Buy", item, "BuyThisItem").gameObject);
        item.GetType().GetField("SelectButton").SetValue(item, Button(row.transform, "Equip", item, "SelectThisItem").gameObject);
        // setup runs before Fill, so references it sets, such as the armor row's Icon, are kept.
        setup(item);
        Fill(item);
        // The Sniper text, when T has one, starts hidden.
        if (item.GetType().GetField("Sniper")?.GetValue(item) is Text sniper) sniper.gameObject.SetActive(false);
        return row;
    }

    // ---------- scenes ----------

    void BuildLobby()
    {
        // GameMode is made first, set to Deathmatch, before the lobby components wake.
        Make<GameMode>("GameMode", null, g => g.Mode = GameModes.Deathmatch);

        Lobby lobby = Make<Lobby>("Lobby", null, l =>
        {
            l.gameObject.AddComponent<AudioSource>().clip = Blank<AudioClip>("menuMusic");
            l.PlayFabGO = playFabPrefab;
            l.ranks = ranks; l.maps = maps; l.classPrefabs = new[] { classPrefab }; l.guns = guns;
            l.customSkinsAllWep = sharedSkins; l.cosmetics = cosmetics; l.Cars = cars;
            // BusyPanel is turned off while BusyIndicator gets its two transforms, then back on,
            // so the indicator wakes with them set.
            GameObject busy = Obj("BusyPanel", l.transform);
            busy.SetActive(false);
            BusyIndicator spin = busy.AddComponent<BusyIndicator>();
            spin.TicTac = (RectTransform)Obj("TicTac", busy.transform).transform;
            spin.TicTac.gameObject.AddComponent<Image>();
            spin.TicTacIndicator = (RectTransform)Obj("TicTacIndicator", busy.transform).transform;
            busy.SetActive(true);
            l.BusyPanel = busy;
            // LoadingPanel starts hidden, while the error and password panels start active.
            l.LoadingPanel = Obj("LoadingPanel", l.transform, false);
            Child<Text>(l.LoadingPanel.transform, "LoadingText", "Loading...");
            l.ErrorPanelGO = Obj("ErrorPanel", l.transform);
            Child<Text>(l.ErrorPanelGO.transform, "ErrorText");
            Button(l.ErrorPanelGO.transform, "OK", l, "CloseErrorWindow");
            l.EnterPasswPanel = Obj("EnterPasswPanel", l.transform);
            Child<Text>(l.EnterPasswPanel.transform, "Caption", "Closed room. Enter password");
            Child<InputField>(l.EnterPasswPanel.transform, "RoomPassword");
            Child<Button>(l.EnterPasswPanel.transform, "JOIN", "JOIN");
        });

        // Ads and chat rely on Fill for unset fields; the chat panel starts hidden.
        Make<TappxManagerUnity>("Ads", null);
        Make<TwitchChatExample>("Chat", null, c =>
        {
            c.Panel = Obj("ChatPanel", c.transform, false);
            c.StatusText = Child<Text>(c.Panel.transform, "StatusText");
            Button(c.Panel.transform, "Close chat", c, "ClosePanel");
        });

        // The demo player is built inactive and woken after its Animator, renderer, WeaponPoint
        // and cosmeticMan are set, as Make does, but without Fill.
        GameObject demo = Obj("DemoPlayer", null, false);
        demo.AddComponent<Animator>();
        demo.AddComponent<MeshRenderer>().material = Blank<Material>("Default");
        demo.AddComponent<tpEffect>().WeaponPoint = Obj("WeaponPoint", demo.transform);
        cosmeticMan demoCosmetics = demo.AddComponent<cosmeticMan>();
        demoCosmetics.cosmetics = characterSkins;
        demoCosmetics.Equipments = armor;
        foreach (ArmorItem a in armor) Obj(a.Name, demo.transform, false);
        demo.SetActive(true);

        // Passing StatsPanel as the panel makes Fill place PlayerStats' other unset fields under
        // it.
        Make<PlayerStats>("PlayerStats", null, s =>
        {
            s.DemoPlayer = demo;
            s.StatsPanel = Obj("StatsPanel", s.transform, false);
            // includeInactive is needed because StatsPanel is hidden; without it the button's
            // label Text would not be found.
            s.NewProfileTxt = Button(s.StatsPanel.transform, "Exit Account", s, "OpenConfirmClrStatsPanel").GetComponentInChildren<Text>(true);
            s.ClearStatsTxt = Button(s.StatsPanel.transform, "Clear Statistic", s, "ResetProfile").GetComponentInChildren<Text>(true);
            s.ConfirmClrStatsPanel = Obj("ConfirmClrStatsPanel", s.transform, false);
            s.ConfirmClrStats = Child<Text>(s.ConfirmClrStatsPanel.transform, "ConfirmClrStats");
            Button(s.ConfirmClrStatsPanel.transform, "YES", s, "NewAccount");
            Button(s.ConfirmClrStatsPanel.transform, "NO", s, "CloseConfirmClrStatsPanel");
        }, "StatsPanel");

        Make<SkinShop>("SkinShop", null, s =>
        {
            s.CosmMan = demoCosmetics;
            // The shop opens on Default, the first character skin.
            s.SelectedSkin = characterSkins[0];
            s.SkinShopPanel = Obj("SkinShopPanel", s.transform);
            Button(s.SkinShopPanel.transform, "<", s, "PrevSkin");
            Button(s.SkinShopPanel.transform, ">", s, "NextSkin");
            // Text-only buttons, as UpdateInfo labels them while the panel is hidden.
            s.ByButton = TextButton(s.SkinShopPanel.transform, "Buy skin", s, "BuyThisItem");
            s.SelectButton = TextButton(s.SkinShopPanel.transform, "Equip skin", s, "EqipItem");
        }, "SkinShopPanel");

        ArmorShop armorShop = Make<ArmorShop>("ArmorShop", null, a =>
        {
            a.CosmMan = demoCosmetics;
            // The armor row adds an Icon image before ShopRowPrefab's Fill.
            a.SelectArmorPrefab = ShopRowPrefab<ShopArmorItem>("ArmorRow", x => x.Icon = Child<RawImage>(x.transform, "Icon"));
            a.ArmorShopPanel = Obj("ArmorShopPanel", a.transform);
            // One button per ArmorClass value, such as Choose Helmet, passes that value to
            // SelectUpgradeArmorDialog.
            foreach (ArmorClass cls in Enum.GetValues(typeof(ArmorClass)))
                Button(a.ArmorShopPanel.transform, "Choose " + cls, a, "SelectUpgradeArmorDialog", cls);
        }, "ArmorShopPanel");

        Make<WeaponShop>("WeaponShop", null, w =>
        {
            // Weapon and upgrade rows share the ShopItem layout and are registered as WeaponRow
            // and UpgradeRow.
            w.SelectWepPrefab = ShopRowPrefab<ShopItem>("WeaponRow", x => { });
            w.UpgradePrefab = ShopRowPrefab<ShopItem>("UpgradeRow", x => { });
            w.WepShopPanel = Obj("WepShopPanel", w.transform);
            w.IncreaseAmmoPanel = Obj("IncreaseAmmoPanel", w.WepShopPanel.transform);
            Child<Text>(w.IncreaseAmmoPanel.transform, "IncreaseAmmoText", "More ammo with a magazine");
        }, "WepShopPanel");

        Make<SecondaryMeleeShop>("SecondaryMeleeShop", null, w =>
        {
            // These rows come from the registry, so WeaponShop must be built first; the panel
            // argument is the field name WepShopPanel, while its object is called
            // SecondaryShopPanel.
            w.SelectWepPrefab = Asset("WeaponRow");
            w.UpgradePrefab = Asset("UpgradeRow");
            w.WepShopPanel = Obj("SecondaryShopPanel", w.transform);
        }, "WepShopPanel");

        Make<CarShop>("CarShop", null, c =>
        {
            c.CarItemPrefab = ShopRowPrefab<ShopCarItem>("CarRow", x => { });
            c.CarShopPanel = Obj("CarShopPanel", c.transform);
        }, "CarShopPanel");

        Make<CasePanel>("CasePanel", null, c =>
        {
            c.CaseButton = Obj("CaseButton", c.transform);
            c.CaseButton.AddComponent<Animator>();
            c.CaseWindow = Obj("CaseWindow", c.transform);
            // Each tier button calls its own method: Case X5 calls GetX5CrystalsCase, Case Secret
            // calls GetSecretCrystalsCase.
            foreach (string tier in new[] { "X5", "X10", "X20", "X100", "X500", "Secret" })
                Button(c.CaseWindow.transform, "Case " + tier, c, "Get" + tier + "CrystalsCase");
            c.PrizeCaseWindow = Obj("PrizeCaseWindow", c.transform);
            c.PrizeCaseCaption = Child<Text>(c.PrizeCaseWindow.transform, "PrizeCaseCaption", "PRIZE: ");
            c.PrizeCaseDescription = Child<Text>(c.PrizeCaseWindow.transform, "PrizeCaseDescription");
            // The prizes are made before the prize window shows, so their list sits in the case window.
            c.PrizeCaseContainer = Obj("PrizeCaseContainer", c.CaseWindow.transform);
            Button(c.PrizeCaseWindow.transform, "Take prize", c, "ClosePrizeCase");
            // One Prize prefab, icon and text, serves for both prizes and their descriptions.
            GameObject prize = Prefab("Prize");
            Child<RawImage>(prize.transform, "PrizeIcon");
            Child<Text>(prize.transform, "PrizeText", "PRIZE");
            c.PrizeCasePrefab = prize;
            c.PrizeCaseDescriptionPrefab = prize;
            // Prize pools by tier: LVL1 rifle or shotgun, LVL2 sniper or shotgun, LVL3 sniper,
            // secret the goldgun; skin pools narrow from both shared skins to tiger alone.
            c.LVL1PrizeWeps = new[] { guns[0], guns[2] }; c.LVL2PrizeWeps = new[] { guns[1], guns[2] }; c.LVL3PrizeWeps = new[] { guns[1] }; c.SecretPrizeWeps = new[] { guns[3] };
            c.LVL1PrizeSkin = sharedSkins; c.LVL2PrizeSkin = sharedSkins; c.LVL3PrizeSkin = new[] { sharedSkins[1] }; c.SecretPrizeSkin = new[] { sharedSkins[1] };
        }, "CaseWindow");

        Make<LeaderBoard>("LeaderBoard", null, l =>
        {
            l.LeadBoardWindow = Obj("LeadBoardWindow", l.transform);
            GameObject row = Prefab("LeaderRow");
            // Each leaderboard row holds Rank, Name and Kills texts.
            foreach (string n in new[] { "Rank", "Name", "Kills" }) Child<Text>(row.transform, n);
            l.LeadBoardPrefab = row;
            l.IncreaseButton = Button(l.LeadBoardWindow.transform, "Next 10", l, "IncreaseLBCount");
            l.DecreaseButton = Button(l.LeadBoardWindow.transform, "Prev 10", l, "DecreaseLBCount");
            Button(l.LeadBoardWindow.transform, "TOP", l, "ShowTop");
            Button(l.LeadBoardWindow.transform, "MY POSITION", l, "ShowPlayerPos");
            Button(l.LeadBoardWindow.transform, "Close leaderboard", l, "CloseLeaderBoard");
        }, "LeadBoardWindow");

        Make<OptionsPanel>("OptionsPanel", null, o =>
        {
            o.OptPanel = Obj("OptPanel", o.transform);
            o.Sound = Child<Toggle>(o.OptPanel.transform, "Sound");
            o.AudioVol = Child<Slider>(o.OptPanel.transform, "AudioVol");
            o.MouseSens = Child<Slider>(o.OptPanel.transform, "MouseSens");
            o.GFXQual = Child<Dropdown>(o.OptPanel.transform, "GFXQual");
            // The options come only from QualitySettings.names, since Child adds none to a
            // dropdown.
            o.GFXQual.AddOptions(QualitySettings.names.ToList());
            // Each control's value-change event calls only its matching OptionsPanel method.
            Wire(o.Sound.onValueChanged, o, "MusicOnOff");
            Wire(o.AudioVol.onValueChanged, o, "SetAudioLVL");
            Wire(o.MouseSens.onValueChanged, o, "SetMouseSens");
            Wire(o.GFXQual.onValueChanged, o, "SetGFXQual");
        }, "OptPanel");

        Make<LikeGame>("LikeGame", null, l =>
        {
            // All three feedback panels start hidden, so each Yes and No label is read with
            // includeInactive.
            l.LikeGamePanel = Obj("LikeGamePanel", l.transform, false);
            l.LikeGameT = Child<Text>(l.LikeGamePanel.transform, "LikeGameT", "Do you like the game?");
            l.Yes1 = Button(l.LikeGamePanel.transform, "Like: yes", l, "GameLike").GetComponentInChildren<Text>(true);
            l.No1 = Button(l.LikeGamePanel.transform, "Like: no", l, "GameNotLike").GetComponentInChildren<Text>(true);
            l.GameLikePanel = Obj("GameLikePanel", l.transform, false);
            l.LeavePositiveFeeback = Child<Text>(l.GameLikePanel.transform, "LeavePositiveFeeback", "Leave feedback in the store?");
            l.Yes2 = Button(l.GameLikePanel.transform, "Store: yes", l, "LeaveGoodFeedback").GetComponentInChildren<Text>(true);
            l.No2 = Button(l.GameLikePanel.transform, "Store: no", l, "NoFeedBack").GetComponentInChildren<Text>(true);
            l.GameNotLikePanel = Obj("GameNotLikePanel", l.transform, false);
            l.DontLikeGameT = Child<Text>(l.GameNotLikePanel.transform, "DontLikeGameT", "Tell us in our group?");
            l.Yes3 = Button(l.GameNotLikePanel.transform, "Group: yes", l, "LeaveBadFeedback").GetComponentInChildren<Text>(true);
            l.No3 = Button(l.GameNotLikePanel.transform, "Group: no", l, "NoFeedBack").GetComponentInChildren<Text>(true);
            // The two group buttons sit directly on LikeGame, outside the panels, and are stored
            // as the group panel objects.
            l.VKGroupPanel = Button(l.transform, "VK group", l, "OpenVK").gameObject;
            l.FBGroupPanel = Button(l.transform, "FB group", l, "OpenFB").gameObject;
        });

        GlobalModePanel modes = Make<GlobalModePanel>("GlobalModePanel", null, g =>
        {
            g.SelectModePanel = Obj("SelectModePanel", g.transform);
            g.GlobalMode = Child<Dropdown>(g.SelectModePanel.transform, "GlobalMode");
            Wire(g.GlobalMode.onValueChanged, g, "ChangeGlobalMode");
            // QUICK PLAY calls quickPlay on the Lobby built above; the plain label lookup works
            // because SelectModePanel is active.
            g.PlayText = Button(g.SelectModePanel.transform, "QUICK PLAY", lobby, "quickPlay").GetComponentInChildren<Text>();
            g.BackTXT = Button(g.SelectModePanel.transform, "BACK", g, "ClosePanel").GetComponentInChildren<Text>();
        }, "SelectModePanel");

        ServerPanel server = Make<ServerPanel>("ServerPanel", null, s =>
        {
            s.Maps = maps;
            s.ServPanel = Obj("ServPanel", s.transform);
            s.AllMapScroll = Obj("AllMapScroll", s.ServPanel.transform);
            s.RoomName = Child<InputField>(s.ServPanel.transform, "RoomName");
            s.Password = Child<InputField>(s.ServPanel.transform, "Password");
            s.Mode = Child<Dropdown>(s.ServPanel.transform, "Mode");
            s.NumPlayers = Child<Dropdown>(s.ServPanel.transform, "NumPlayers");
            // NumPlayers gets options 0 to 3 and NumBots 0 to 14, one per index; NumZombies gets
            // none here.
            for (int i = 0; i < 4; i++) s.NumPlayers.options.Add(new Dropdown.OptionData(i.ToString()));
            s.NumZombies = Child<Dropdown>(s.ServPanel.transform, "NumZombies");
            s.NumBots = Child<Dropdown>(s.ServPanel.transform, "NumBots");
            for (int i = 0; i <= 14; i++) s.NumBots.options.Add(new Dropdown.OptionData(i.ToString()));
            Wire(s.RoomName.onEndEdit, s, "ChooseRoomName");
            Wire(s.Password.onEndEdit, s, "ChoosePasw");
            Wire(s.NumPlayers.onValueChanged, s, "ChooseNumPlayers");
            Wire(s.NumZombies.onValueChanged, s, "ChooseNumZombies");
            Wire(s.NumBots.onValueChanged, s, "ChooseNumBots");
            // Mode clears its calls by hand and adds ChangeGameMode with the fixed argument true,
            // which Wire cannot pass.
            s.Mode.onValueChanged.persistentCalls.Clear();
            s.Mode.onValueChanged.AddPersistent(s, "ChangeGameMode", true);
            s.RefreshTXT = Button(s.ServPanel.transform, "REFRESH", s, "RefreshRoomsList").GetComponentInChildren<Text>();
            s.CreateBtnTXT = Button(s.ServPanel.transform, "CREATE ROOM", s, "CreateRoom").GetComponentInChildren<Text>();
            s.NextList = Button(s.ServPanel.transform, "Next rooms", s, "ChooseNextList").gameObject;
            s.PrevList = Button(s.ServPanel.transform, "Prev rooms", s, "ChoosePrevList").gameObject;
            s.RoomsListContainer = Obj("RoomsListContainer", s.ServPanel.transform);
            // The global rooms list goes under GlobalModePanel's panel, so GlobalModePanel must be
            // built before ServerPanel.
            s.GlobalRoomsListContainer = Obj("GlobalRoomsListContainer", modes.SelectModePanel.transform);
            GameObject line = Prefab("RoomLine");
            RoomUI room = line.AddComponent<RoomUI>();
            // RoomLine rows get a LOCKED text, then Fill completes the rest of RoomUI.
            room.LockRoom = Child<Text>(line.transform, "LockRoom", "LOCKED").gameObject;
            Fill(room);
            s.ListLinePrefab = line;
        }, "ServPanel");
        // The map buttons are rewired only now that ServerPanel exists, so clicking Desert or City
        // calls SelectMap with that map.
        foreach (mapItem m in maps)
        {
            Button b = m.GetComponent<Button>();
            b.onClick.persistentCalls.Clear();
            b.onClick.AddPersistent(server, "SelectMap", m);
        }

        Make<MinigamesPanel>("MinigamesPanel", null, m =>
        {
            m.MinigamesPanelGO = Obj("MinigamesPanelGO", m.transform);
            // Bricks passes the scene name registered in the constructor; Ball passes 0.
            Button(m.MinigamesPanelGO.transform, "Bricks", m, "SelectFreeMinigame", "Bricks");
            Button(m.MinigamesPanelGO.transform, "Ball", m, "SelectBallMinigame", 0);
            m.BackButton = Button(m.MinigamesPanelGO.transform, "Close minigames", m, "ClosePanel").GetComponentInChildren<Text>();
        }, "MinigamesPanelGO");

        Make<AddMoneyPanel>("AddMoneyPanel", null, a =>
        {
            // The add-money and awards panels start hidden.
            a.Panel = Obj("AddMoneyPanelGO", a.transform, false);
            Child<Text>(a.Panel.transform, "AddMoneyText", "Not enough money");
            Button(a.Panel.transform, "Close add money", a, "ClosePanel");
        }, "Panel");

        Make<AwardsPanel>("AwardsPanel", null, a =>
        {
            a.Panel = Obj("AwardsPanelGO", a.transform, false);
            a.Container = Obj("AwardsContainer", a.Panel.transform);
            GameObject row = Prefab("AwardRow");
            Child<Text>(row.transform, "AwardName");
            a.AwardPrefab = row;
            Button(a.Panel.transform, "Close awards", a, "ClosePanel");
        }, "Panel");

        Make<LogIn>("LogIn", null, l =>
        {
            l.FirstLogInW = Obj("FirstLogInW", l.transform, false);
            l.CaptionTXT = Child<Text>(l.FirstLogInW.transform, "CaptionTXT");
            l.FirstUsernameTXT = Child<Text>(l.FirstLogInW.transform, "FirstUsernameTXT");
            l.FirstLogInLogin = Child<InputField>(l.FirstLogInW.transform, "FirstLogInLogin");
            l.LogInW = Obj("LogInW", l.transform, false);
            l.UsernameTXT = Child<Text>(l.LogInW.transform, "UsernameTXT");
            l.LogInIF = Child<InputField>(l.LogInW.transform, "LogInIF");
            l.PasswTXT = Child<Text>(l.LogInW.transform, "PasswTXT");
            l.PasswIF = Child<InputField>(l.LogInW.transform, "PasswIF");
            // Both login windows start hidden, each with a CREATE button calling NewUser; Host's
            // #N suffix tells them apart when both show.
            l.NewUserFirstLoginB = TextButton(l.FirstLogInW.transform, "CREATE", l, "NewUser").GetComponent<Button>();
            l.ExistuserB = TextButton(l.LogInW.transform, "ENTER", l, "LogInExist").GetComponent<Button>();
            l.NewUserB = TextButton(l.LogInW.transform, "CREATE", l, "NewUser").GetComponent<Button>();
            // Login fields report at end of edit: the first-login field to UpdateLogin, both
            // login-window fields to UpdateLoginPassw.
            Wire(l.FirstLogInLogin.onEndEdit, l, "UpdateLogin");
            Wire(l.LogInIF.onEndEdit, l, "UpdateLoginPassw");
            Wire(l.PasswIF.onEndEdit, l, "UpdateLoginPassw");
        });

        Make<MainPanel>("MainPanel", null, m =>
        {
            // MenuButton is a bare button prefab with an empty Text child.
            m.ButtonPrefab = Prefab("MenuButton");
            m.ButtonPrefab.AddComponent<Button>();
            Obj("Text", m.ButtonPrefab.transform).AddComponent<Text>();
            // Each tuple is a label and the MainPanel method its button calls; the buttons sit
            // directly on MainPanel.
            foreach (var opener in new[] { ("CARS", "CarShopWindow"), ("LEADERBOARD", "LeaderBoardWindow"), ("AWARDS", "OpenAwardsWindow"), ("CHAT", "OpenChatPanel"),
                                           ("ARMOR", "OpenArmorWindow"), ("SECONDARY", "OpenSecondaryMelee"), ("MINIGAMES", "OpenMinigamesPanel") })
                Button(m.transform, opener.Item1, m, opener.Item2);
            // CASES targets the CasePanel made earlier in this method, found by FindObjectOfType,
            // and calls its InitPanel.
            Button(m.transform, "CASES", Object.FindObjectOfType<CasePanel>(), "InitPanel");
        });
    }

    void BuildMap()
    {
        // Two spawn points, at the origin and at (10, 0, 10).
        Make<SpawnPoint>("SpawnPoint1", null).transform.position = new Vector3(0, 0, 0);
        Make<SpawnPoint>("SpawnPoint2", null).transform.position = new Vector3(10, 0, 10);
        Make<TouchController>("TouchController", null);
        // The kill feed gets a network view before it wakes.
        Make<killFeedChat>("KillFeed", null, k => k.gameObject.AddComponent<PhotonView>());
        Make<DamagePlane>("DamagePlane", null);
        // roomManager gets the class prefab, shared skins, zombie and bot prefabs, ranks and cars
        // from BuildData; CamFollow starts hidden.
        Make<roomManager>("RoomManager", null, r =>
        {
            r.classPrefabs = new[] { classPrefab };
            r.customSkinsAllWep = sharedSkins;
            r.botAi = new[] { zombie, bot };
            r.camFollow = Obj("CamFollow", r.transform, false);
            r.ranks = ranks;
            r.Cars = cars;
        });
    }

    void BuildBricks()
    {
        Make<BrickInitiation>("Bricks", null, b =>
        {
            // level1 to level9 take brickLevels 0 to 8, so level1 has 3 bricks and level9 has 11.
            b.level1 = brickLevels[0]; b.level2 = brickLevels[1]; b.level3 = brickLevels[2];
            b.level4 = brickLevels[3]; b.level5 = brickLevels[4]; b.level6 = brickLevels[5];
            b.level7 = brickLevels[6]; b.level8 = brickLevels[7]; b.level9 = brickLevels[8];
        });
    }

    void BuildBall()
    {
        // Columns is built inactive with three children, then RandomPosition is added and the
        // object woken, so the component starts with its columns present.
        GameObject columns = Obj("Columns", null, false);
        for (int i = 0; i < 3; i++) Obj("Column" + i, columns.transform);
        columns.AddComponent<RandomPosition>();
        columns.SetActive(true);
        GameObject ball = Obj("Ball");
        ball.transform.position = new Vector3(0, 5, 0);
        // The camera stands 10 units back from the origin and looks at the ball, which starts 5
        // units up.
        Make<LookAt>("Camera", null, l => l.LookAtGO = ball).transform.position = new Vector3(0, 0, -10);
    }
}
