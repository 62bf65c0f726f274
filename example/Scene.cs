// Stand-in for the game's Unity scene file: the objects, inspector fields and hierarchies that
// Unity loads before the first frame, and the prefabs that the scripts instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the whole object graph in its constructor, and serves `Find` and `Path` to GameHost.
/// Every root is created inactive and only activated at the end, so each inspector field is filled
/// before any script's object becomes active.
/// </summary>
public class Scene {
    /// <summary>The scene's named objects (inactive ones included), for `send`.</summary>
    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Every object made by `Add`, in creation order. `Load` looks for single instances here,
    /// `Find` walks their trees, and the final loop activates them in this order.
    /// </summary>
    readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Scripts whose fields are already filled, so `Load` never fills one twice and the recursion
    /// through parts ends.
    /// </summary>
    readonly HashSet<Component> loaded = new HashSet<Component>();
    readonly GameObject prefabs;

    /// <summary>How many elements each array field gets, by field name.</summary>
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int> {
        ["uiList"] = 3, ["clickEffct"] = 13, ["occlusionUI"] = 10, ["lightUI"] = 4, ["cashIconSrcRect"] = 4, ["cashIconDesRect"] = 4,
        ["upButtonState"] = 2, ["collect"] = 2, ["collectx2"] = 2, ["messageScrollingInfo"] = 3, ["tapPlant"] = 3,
    };

    /// <summary>Script fields that hold a part of their own (a child with that script).</summary>
    static readonly Type[] parts = {
        typeof(ProgressBar), typeof(SwitcherButton), typeof(DownView), typeof(PlantInfoData), typeof(UpgradeButton),
        typeof(FloorLock), typeof(PlantSkin), typeof(FullLevelRedEnvrlopeCenter),
    };

    /// <summary>The flower kinds of the shop, in order.</summary>
    static readonly string[] flowers = {
        "向日葵", "雏菊", "郁金香", "玫瑰", "百合", "康乃馨", "薰衣草", "牡丹",
        "茉莉", "兰花", "荷花", "菊花", "桃花", "樱花", "水仙", "杜鹃",
    };

    public Scene() {
        // Prefabs sit under an inactive holder: they never run, and their copies come out active.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        // The tag lets `Camera.main`, which PrintScreen reads, find this camera.
        Camera camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 8;
        // Every Popup root gets this disabled image as its `shadow` field further down.
        Image shadow = Add<Image>("Shadow");
        shadow.enabled = false;

        // The scripts of the scene, in the order Unity wakes them: Main first, for the boosters.
        Add<Main>();
        GamePlay gamePlay = Add<GamePlay>();
        Add<HttpConnect>();
        Add<SoundBase>();
        Add<DeviceInfo>();
        Add<WechatHelper>();
        Add<ADControllerGDT>();
        Add<ADController>();
        Add<CameraFix>().component = camera;
        Add<TestDataSimulation>();
        UpdateResoureCenter update = Add<UpdateResoureCenter>();
        TopBar topBar = Add<TopBar>();
        Add<BubbleBar>();
        FloorBase floorBase = Add<FloorBase>();
        Add<PlantMover>();
        Add<LongPress>();
        List list = Add<List>();
        PlantListSection shop = Add<PlantListSection>();
        GameObject shopButton = Add<Button>("ShopButton").gameObject;
        QuickUpgradeGetSunshine quick = Add<QuickUpgradeGetSunshine>();
        UpgradesEffectsAnim effects = Add<UpgradesEffectsAnim>();
        // Separate names keep both boosters in `Objects`. `Add` stores by name, so a shared
        // default name would leave only the second one reachable.
        FreeBoostersActivator sunshineBooster = Add<FreeBoostersActivator>("FreeBoostersActivator1");
        FreeBoostersActivator speedBooster = Add<FreeBoostersActivator>("FreeBoostersActivator2");
        Add<CashPacksBar>();
        Add<TimrCashPackBar>();
        Add<CashPackPopup>();
        Add<FreeGoldSpeedPopup>();
        Add<LoadingPopup>();
        Add<AuthorizePopupIndex>();
        AuthorizePopup authorize = Add<AuthorizePopup>();
        Add<PrivacyPopup>();
        Add<ServicetPopup>();
        Add<UpdatePopup>();
        Add<ConnectLoadingPopup>();
        Add<ExitPopup>();
        Add<SettingsPopup>();
        Add<GuidePopup>();
        Add<FeedBackPopup>();
        Add<MapPopup>();
        NoviceGuidePopup guide = Add<NoviceGuidePopup>();
        Add<LevelUpPopup>();
        GoldEffectPopup gold = Add<GoldEffectPopup>();
        Add<RewardGoldPopup>();
        NewRewardCashPopup reward = Add<NewRewardCashPopup>();
        Add<OfflineRedPacetPopup>();
        CashWithDrawPopup withdraw = Add<CashWithDrawPopup>();
        CashWithDrawRecordPopup records = Add<CashWithDrawRecordPopup>();
        Add<TimeButton>();
        Add<UITrail>();

        // Hierarchies the scripts walk.
        floorBase.floors = new Floor[4];
        // Floors are stacked by `floorHeight`, so floor 2 sits at y = 2 × floorHeight.
        for (int j = 0; j < floorBase.floors.Length; j++) {
            Floor floor = floorBase.floors[j] = Named(Child(floorBase.gameObject, "Floor" + j)).AddComponent<Floor>();
            floor.transform.localPosition = new Vector3(0, j * floorBase.floorHeight, 0);
            floor.places = new Place[4];
            for (int i = 0; i < floor.places.Length; i++) {
                Place place = floor.places[i] = Named(Child(floor.gameObject, "Place" + j + "_" + i)).AddComponent<Place>();
                // Four places are centred on x = 0 at -2.25, -0.75, 0.75 and 2.25.
                place.transform.localPosition = new Vector3(-2.25f + 1.5f * i, 0, 0);
                // Loaded now, not in the general pass below, because the next lines need the
                // fields `Load` creates, such as `skin` and the red-envelope buttons.
                Load(place);
                place.skin.planter.sprite = Resources.Load<Sprite>("planter");
                place.skin.gameObject.SetActive(false);
                // The time stands in the countdown bubble: TimerButton/bubble/time.
                GameObject bubble = Child(place.redEnvelope.TimerButton, "bubble");
                Child(bubble, "icon").AddComponent<SpriteRenderer>();
                Child(bubble, "time").AddComponent<TextMeshPro>();
                place.redEnvelope.TimerButton.SetActive(false);
                place.redEnvelope.HarvestButton.SetActive(false);
            }
            // Loaded after its places are set, so `Load` leaves the non-null `places` array alone.
            Load(floor);
        }
        shop.rect = shop.gameObject.AddComponent<RectTransform>();
        shop.scrollRect = Scroll(shop.gameObject, "scrollRect");
        shop.badge = Child(shopButton, "badge");
        shop.badge.AddComponent<NoviceSetTip>();
        // Rows cloned from this prefab are the `PlantButton(Clone)` objects that `Find` reaches
        // with `#k`.
        shop.plantButton_prefab = Prefab<PlantButton>("PlantButton").gameObject;
        shop.scrollRect.onValueChanged.AddListener(v => shop.DidScroll());
        // `send ShopButton` with no method taps this button, which opens the plant list.
        shopButton.GetComponent<Button>().onClick.AddListener(list.ShowPlants);
        list.plusText = Prefab<PlusText>("PlusText");
        guide.plants = shop.gameObject;
        guide.shopScrollrect = shop.scrollRect;
        guide.storeIcon = shopButton;
        guide.shopIcon = shop.badge;
        guide.levelIcon = topBar.levelUpButton = Child(topBar.gameObject, "Level Up button");
        topBar.levelUpButton.AddComponent<NoviceSetTip>();
        topBar.levelUpButton.AddComponent<Button>().onClick.AddListener(topBar.LevelUp);
        sunshineBooster.index = (int)BoosterType.SunshineX2;
        speedBooster.index = (int)BoosterType.SpeedX2;
        foreach (FreeBoostersActivator booster in new[] { sunshineBooster, speedBooster }) {
            booster.lableBG = Child(booster.gameObject, "lableBG").AddComponent<Image>();
            booster.label = Child(booster.lableBG.gameObject, "label").AddComponent<Text>();
        }
        gold.boosters = sunshineBooster;
        quick.UpgradeSpecialEffectsAnim = effects.gameObject.AddComponent<Animator>();
        Toggles(withdraw, "cashGroup", "Cash1", "Cash2", "Cash3", "Cash4", "Cash5", "Cash6");
        // These arrays follow the toggles' child order, so `cashGroupText[0]` belongs to Cash1.
        // The `true` argument is needed because the roots are still inactive here.
        withdraw.cashGroupText = withdraw.cashGroup.GetComponentsInChildren<Toggle>(true).Select(t => Child(t.gameObject, "amount").AddComponent<Text>()).ToArray();
        withdraw.smallMoneyImage = withdraw.cashGroup.GetComponentsInChildren<Toggle>(true).Select(t => Child(t.gameObject, "title").AddComponent<Image>()).ToArray();
        withdraw.smallMoneyText = withdraw.smallMoneyImage.Select(i => Child(i.gameObject, "text").AddComponent<Text>()).ToArray();
        Toggles(withdraw, "accountTypeGroup", "CashWechat", "CashZFB", "CashPaypal");
        records.recordPrefabs = Prefab<CashWithDrawRecord>("CashWithDrawRecord").gameObject;
        records.scrollRect = Scroll(records.gameObject, "scrollRect");

        // Inspector fields: references to the scene's scripts, parts, and the engine's fields.
        foreach (Popup popup in roots.SelectMany(r => r.GetComponents<Popup>())) popup.shadow = shadow;
        // Only scripts from the game's assembly are loaded, and `Load` skips any field already set
        // by hand above. For example, `gold.boosters` stays set even though two
        // FreeBoostersActivator exist.
        foreach (GameObject root in roots.ToArray())
            foreach (MonoBehaviour c in root.GetComponents<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(Main).Assembly)) Load(c);

        // Sixteen kinds, each with five looks loaded by zero-based kind and one-based level. For
        // example, 玫瑰 (k = 3) gets `plants/3_1` to `plants/3_5`.
        gamePlay.plantData.UpdatePlantDate = flowers.Select((n, k) => new PlantInfo {
            name = n,
            looks = Enumerable.Range(1, 5).Select(l => Resources.Load<Sprite>("plants/" + k + "_" + l)).ToArray(),
        }).ToArray();
        topBar.debugLog.gameObject.SetActive(false);
        // The consent popup's buttons: the request (a tap authorizes) and the granted one.
        authorize.authorizeButton.AddComponent<Button>().onClick.AddListener(authorize.AuthorizeButton);
        authorize.authorizeButtonOK.AddComponent<Button>();
        Child(quick.needUpSunshine.gameObject, "sunshineIcon").AddComponent<Image>();
        // Of the double-collect children, `video` and `videoTime` start shown and `free` starts
        // hidden.
        foreach (string n in new[] { "video", "videoTime", "free" }) Child(gold.collectx2, n).SetActive(n != "free");
        foreach (RectTransform r in withdraw.messageScrollingInfo) r.gameObject.AddComponent<Text>();
        // The six amount toggles start hidden while the account toggles show, and Cash1 and
        // CashWechat start on. The listener is added after `isOn` is set, so these starting values
        // do not call the select methods.
        foreach (Toggle t in withdraw.GetComponentsInChildren<Toggle>(true)) {
            bool amount = t.transform.parent == withdraw.cashGroup.transform;
            t.gameObject.SetActive(!amount);
            t.isOn = t.name == "Cash1" || t.name == "CashWechat";
            t.onValueChanged.AddListener(on => { if (on && amount) withdraw.SelectCashAmount(); else if (on) withdraw.SelectCashAccountType(); });
        }
        foreach (Image i in withdraw.smallMoneyImage) i.gameObject.SetActive(false);
        // The blocked button's reason is its label.
        withdraw.noMoneyText.transform.SetParent(withdraw.noMoneyButton.transform, false);
        foreach (GameObject g in guide.clickEffct.Concat(guide.occlusionUI).Concat(guide.lightUI)) g.SetActive(false);
        foreach (RectTransform r in guide.cashIconSrcRect) r.gameObject.SetActive(false);
        list.cashPackSrcRect.gameObject.SetActive(false);
        // `Load` names a part's child after its field. The rename gives it the type's name, and
        // `Named` registers it so `send DownView` reaches it.
        update.down.name = "DownView";
        Named(update.down.gameObject);

        // A popup's view holds what it shows and starts closed; while it is open, its back-key
        // handler closes it. The guide shows its hands without opening.
        foreach (GameObject root in roots) {
            // Uses the root's first script. A root whose first script has no CanvasGroup `popup`
            // field is left as it is.
            MonoBehaviour popup = root.GetComponent<MonoBehaviour>();
            if (!(popup?.GetType().GetField("popup")?.GetValue(popup) is CanvasGroup view)) continue;
            view.gameObject.SetActive(false);
            // Hiding the view hides everything moved under it. The guide keeps its children
            // outside, so its hands can show while the view is closed.
            if (!(popup is NoviceGuidePopup))
                foreach (GameObject child in Children(root).ToArray())
                    if (child != view.gameObject) child.transform.SetParent(view.transform, false);
            // Only Popup scripts get a back-key handler.
            if (!(popup is Popup)) continue;
            var back = view.gameObject.AddComponent<AndroidBackButtonHandler>();
            back.myUnityEvent = new UnityEvent();
            // Prefers `CloseButton`, or `Hide` for ExitPopup. With neither, the handler is added
            // but does nothing.
            string close = popup.GetType().GetMethod("CloseButton") != null ? "CloseButton" : popup is ExitPopup ? "Hide" : null;
            if (close != null) back.myUnityEvent.AddListener(() => popup.SendMessage(close));
        }
        // Each reward's labels hide with their view; the unopened packet's back key is its own close.
        reward.cashLabels.transform.SetParent(reward.cashUIView.transform, false);
        reward.totalCashLabels.transform.SetParent(reward.cashUIView.transform, false);
        reward.labels.transform.SetParent(reward.goldUIView.transform, false);
        foreach (GameObject g in reward.collect.Concat(reward.collectx2)) g.AddComponent<Button>();
        // While the packet is unopened, the back key calls `closeOpenUI` instead of a popup close.
        var unopened = reward.openUIView.AddComponent<AndroidBackButtonHandler>();
        unopened.myUnityEvent = new UnityEvent();
        unopened.myUnityEvent.AddListener(reward.closeOpenUI);

        // Activation follows the `Add` order listed above.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    /// <summary>
    /// The object is inactive before its component is added, so nothing runs until the
    /// constructor's last loop. A later object with the same name replaces the earlier one in
    /// `Objects`.
    /// </summary>
    T Add<T>(string name = null) where T : Component {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        roots.Add(go);
        Objects[go.name] = go;
        return go.AddComponent<T>();
    }

    GameObject Named(GameObject go) {
        Objects[go.name] = go;
        return go;
    }

    /// <summary>A prefab: an object with its script and the script's fields, not in the scene.</summary>
    T Prefab<T>(string name) where T : MonoBehaviour {
        var go = new GameObject(name);
        go.transform.SetParent(prefabs.transform, false);
        T c = go.AddComponent<T>();
        Load(c);
        return c;
    }

    /// <summary>
    /// Fills the script's inspector fields as the scene file does: a field of a script type that the
    /// scene holds once points at it, a part gets a child with its script, and SceneLoader fills the
    /// engine's fields.
    /// </summary>
    void Load(MonoBehaviour c) {
        // `HashSet.Add` returns false for a script seen before, which stops double filling and
        // cycles between parts.
        if (!loaded.Add(c)) return;
        // Walks each class from the script's own type up to MonoBehaviour. DeclaredOnly lists each
        // level's private fields exactly once.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Only serialized fields (public or `[SerializeField]`) of a game-assembly
                // MonoBehaviour type are considered, and only while they are still null.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)
                    || f.FieldType.Assembly != typeof(Main).Assembly || (UnityEngine.Object)f.GetValue(c) != null) continue;
                if (parts.Contains(f.FieldType)) {
                    // The part's child is named after the field, and the part is loaded in turn,
                    // so nested parts get their own children.
                    MonoBehaviour part = (MonoBehaviour)Child(c.gameObject, f.Name).AddComponent(f.FieldType);
                    f.SetValue(c, part);
                    Load(part);
                    continue;
                }
                // Only root objects' own components are counted. With exactly one match the field
                // points at it; with none or several it stays null.
                Component[] inScene = roots.SelectMany(r => r.GetComponents(f.FieldType)).ToArray();
                if (inScene.Length == 1) f.SetValue(c, inScene[0]);
            }
        SceneLoader.Fill(c, sizes);
    }

    /// <summary>A toggle group field holding one toggle for each name.</summary>
    static void Toggles(MonoBehaviour owner, string field, params string[] names) {
        // The group object is named after the field, which is set by reflection and so must be a
        // public field. Every named toggle joins the group.
        ToggleGroup group = Child(owner.gameObject, field).AddComponent<ToggleGroup>();
        owner.GetType().GetField(field).SetValue(owner, group);
        foreach (string n in names) Child(group.gameObject, n).AddComponent<Toggle>().group = group;
    }

    /// <summary>A scroll view: the rect, its viewport and the content that rows go in.</summary>
    static ScrollRect Scroll(GameObject owner, string name) {
        // Builds scrollRect/Viewport/Content, and rows go under Content.
        ScrollRect scroll = Child(owner, name).AddComponent<ScrollRect>();
        scroll.viewport = Child(scroll.gameObject, "Viewport").AddComponent<RectTransform>();
        scroll.content = Child(scroll.viewport.gameObject, "Content").AddComponent<RectTransform>();
        return scroll;
    }

    /// <summary>
    /// Returns an existing child of that name before making one, so repeated calls with the same
    /// name share one object. GameHost uses this for a method's `&lt;name&gt;Input` field.
    /// </summary>
    public static GameObject Child(GameObject parent, string name) {
        foreach (GameObject child in Children(parent))
            if (child.name == name) return child;
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Direct children in sibling order, evaluated lazily. Callers that reparent while looping copy
    /// the result first with `ToArray`.
    /// </summary>
    static IEnumerable<GameObject> Children(GameObject go) {
        return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// An object by its name, or by a path of names from one; `name#k` is the k-th of that name
    /// (the shop's rows: `PlantButton(Clone)#2`).
    /// </summary>
    public GameObject Find(string path) {
        // The first name is looked up exactly in `Objects`; otherwise every tree is searched with
        // `#k` support. Later names match only among direct children. When nothing is found,
        // GameObject.Find gets the whole path.
        string[] names = path.Split('/');
        IEnumerable<GameObject> found = Objects.TryGetValue(names[0], out GameObject named) ? new[] { named }
            : Pick(roots.SelectMany(Tree), names[0]);
        GameObject go = found.FirstOrDefault();
        for (int i = 1; i < names.Length && go != null; i++) go = Pick(Children(go), names[i]).FirstOrDefault();
        return go ?? GameObject.Find(path);
    }

    static IEnumerable<GameObject> Pick(IEnumerable<GameObject> all, string name) {
        int hash = name.LastIndexOf('#');
        // A `#` suffix that is not a number leaves the whole text as a literal name.
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int k)) return all.Where(g => g.name == name);
        // `#k` counts from zero in search order. For example, `PlantButton(Clone)#2` skips two
        // matches and takes the third.
        return all.Where(g => g.name == name.Substring(0, hash)).Skip(k).Take(1);
    }

    /// <summary>
    /// Depth-first, each object before its children, in sibling order.
    /// </summary>
    static IEnumerable<GameObject> Tree(GameObject go) {
        return new[] { go }.Concat(Children(go).SelectMany(Tree));
    }

    /// <summary>The object's path, with `#k` where siblings share its name.</summary>
    public static string Path(GameObject go) {
        string path = null;
        for (Transform t = go.transform; t != null; t = t.parent) {
            string name = t.name;
            if (t.parent != null) {
                var same = Children(t.parent.gameObject).Where(g => g.name == name).ToList();
                if (same.Count > 1) name += "#" + same.IndexOf(t.gameObject);
            }
            path = path == null ? name : name + "/" + path;
        }
        return path;
    }
}
