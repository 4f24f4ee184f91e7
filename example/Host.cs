// The start: plays Unity's part. It builds the scene in code, as the scene file would hold it, then
// reads the player's actions from standard input, one a line, and runs game frames between them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Maps every object made by Button to its handler. The `click` command looks the object up
    /// here, so clicking an object made any other way throws KeyNotFoundException, which Main
    /// prints before it reads the next line.
    /// </summary>
    readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();

    /// <summary>The post-processing material cache that the `material` command asks.</summary>
    public readonly MaterialFactory materials = new MaterialFactory();

    /// <summary>
    /// Feeds each line of standard input to Do until input ends. A failing line is reported as its
    /// exception type and message, and the world stays as that line left it, so later lines go on
    /// against it.
    /// </summary>
    public static void Main()
    {
        var host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                host.Do(line);
            }
            catch (Exception e)
            {
                // As Unity's console logs an exception and the game goes on.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }
    }

    public Host()
    {
        // Clears the static world first, since objects, prefs, assets, shaders and store settings
        // all live in static fields. Without this, a second Host would add its scene to whatever
        // an earlier one left.
        Engine.Reset();
        // Screens start inactive, so components added to them are not woken yet. Their fields are
        // filled in first, and Awake and OnEnable run only when the screen is activated, either at
        // the end of this constructor or by `open`.
        var sound = Screen("sound");
        var soundManager = sound.AddComponent<SoundManager>();
        soundManager.audioSource = sound.AddComponent<AudioSource>();
        soundManager.buttonClick = new AudioClip { name = "ButtonClick" };
        soundManager.buttonClosed = new AudioClip { name = "ButtonClosed" };
        soundManager.buttonPlay = new AudioClip { name = "ButtonPlay" };
        soundManager.buyIAP = new AudioClip { name = "BuyIAP" };
        var immortal = sound.AddComponent<Immortal>();
        // The field name must match the private field on Immortal exactly; otherwise GetField
        // gives null and SetValue then throws NullReferenceException.
        Serialize(immortal, "_audioMixed", new AudioMixer { name = "Mixer" });
        Button(sound, "MuteSound", immortal.MuteSound);
        Button(sound, "UnmuteSound", immortal.UnmuteSound);

        var topbar = Screen("topbar");
        topbar.AddComponent<TopBarMap>().txtHeart = Label(topbar, "heart");

        var map = Screen("map");
        // Five pointers, Step0 to Step4, each created inactive.
        map.AddComponent<TutorialMap>().pointers = Enumerable.Range(0, 5).Select(i => Child(map, "Step" + i, false)).ToArray();

        var level = Screen("level");
        var levelScreen = level.AddComponent<LevelScreen>();
        Serialize(levelScreen, "txtLevel", Label(level, "txtLevel"));
        levelScreen.blue = Child(level, "blue").AddComponent<Image>();
        Serialize(levelScreen, "wave", Enumerable.Range(0, 3).Select(i => Child(level, "wave" + i)).ToArray());
        levelScreen.buttonUpgrade = Child(level, "buttonUpgrade");
        levelScreen.lockUpgrade = Child(level, "lockUpgrade");
        levelScreen.star = Enumerable.Range(0, 3).Select(i => Child(level, "star" + i)).ToArray();
        foreach (var star in levelScreen.star)
            star.AddComponent<Image>();
        // Created inactive, so the FBManager on it stays asleep even after `open level`.
        levelScreen._FBFunctions = Child(level, "FBFunctions", false);
        levelScreen._FBFunctions.AddComponent<GS.FBManager>();
        levelScreen.btnFacebook = Child(level, "btnFacebook");
        levelScreen.audio = Child(level, "audio").AddComponent<AudioSource>();
        levelScreen.highScores = Child(level, "highScores");
        Button(level, "Play", levelScreen.Play);
        Button(level, "Closed", levelScreen.Closed);
        Button(level, "LoginFBFunctions", levelScreen.LoginFBFunctions);
        Button(level, "afterLoading", levelScreen.afterLoading);

        var coins = Screen("coins");
        var coinShop = coins.AddComponent<IAPManager>();
        // Six labels named currency0 to currency5, in that order in the array.
        coinShop.arrayCurrencyText = Labels(coins, "currency", 6);
        coinShop.arrayPriceText = Labels(coins, "price", 6);
        // Seven buttons share one handler, and each passes its own name: `click coins/500Coins`
        // calls coinShop.buyIAPs("500Coins").
        Buttons(coins, coinShop.buyIAPs, "500Coins", "3000Coins", "6000Coins", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
        Button(coins, "RestorePurchases", coinShop.RestorePurchases);

        var gems = Screen("gems");
        var gemShop = gems.AddComponent<IAPManagerGem>();
        gemShop.arrayCurrencyText = Labels(gems, "currency", 6);
        gemShop.arrayPriceText = Labels(gems, "price", 6);
        Buttons(gems, gemShop.buyIAPs, "5Gems", "30Gems", "60Gems", "juniorpack", "masterpack", "sounspack", "btnBuyStarterPack");
        Button(gems, "RestorePurchases", gemShop.RestorePurchases);

        var life = Screen("life");
        var lifeShop = life.AddComponent<IAPManagerBuyLife>();
        lifeShop.lifePrice = Label(life, "lifePrice");
        lifeShop.lifeCurrency = Label(life, "lifeCurrency");
        lifeShop.numberLife = Label(life, "numberLife");
        lifeShop.startPackPrice = Label(life, "startPackPrice");
        // Buttons returns the objects in the order named, so index 0 is ButtonBuy.
        lifeShop.buttonBuy = Buttons(life, lifeShop.buyIAPs, "ButtonBuy", "btnBuyStarterPack")[0];

        var starter = Screen("starter");
        var starterPack = starter.AddComponent<IAPManagerStarterPack>();
        starterPack.startPackPrice = Label(starter, "startPackPrice");
        Button(starter, "buyIAPs", starterPack.buyIAPs);

        var rate = Screen("rate");
        var rating = rate.AddComponent<RatingManager>();
        rating.TextRate = Label(rate, "TextRate");
        Button(rate, "SendRate", rating.SendRate);
        Button(rate, "closeRate", rating.closeRate);

        var merch = Screen("merch");
        Button(merch, "SendToShop", merch.AddComponent<RealShopManager>().SendToShop);

        var game = Screen("game");
        var gameManage = game.AddComponent<GameManage>();
        gameManage._gameWin = Child(game, "win", false);
        gameManage._gameLose = Child(game, "lose", false);
        gameManage._gameLose.AddComponent<GameLost>();

        Screen("orders").AddComponent<ListOrder>();

        var wheel = Screen("wheel");
        wheel.AddComponent<Rigidbody>();
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 50f;
        wheelController.motionVectorRenderer = Child(wheel, "motionVector").AddComponent<Renderer>();

        // Each shader must be declared before the Shader.Find below, which returns null for an
        // undeclared name.
        foreach (var shader in new[] { "Standard", "Hidden/Post FX/Bloom", "Hidden/Post FX/Uber Shader", "Hidden/Post FX/Motion Blur" })
            Shader.Declare(shader);
        wheelController.motionVectorRenderer.material = new Material(Shader.Find("Standard")) { name = "WheelMotion" };

        Resources.Put("Star/tran", new Sprite { name = "tran" });
        Resources.Put("Star/star-level", new Sprite { name = "star-level" });
        var loading = new GameObject("Loading");
        Child(loading, "Animlogo").AddComponent<LoadingAnimation>();
        // The Loading object joined the scene when it was constructed. Put takes it and its
        // Animlogo child back out, so Frame never updates it and Find never reaches it; only an
        // instantiated copy takes part in the scene.
        Resources.Put("Loading", loading);
        Resources.Put("NoInternet", new GameObject("NoInternet"));

        foreach (var entry in new[] { "2500coins 0.99", "4500coins 1.99", "10000coins 3.99", "kitchenpack 4.99", "restaurantpack 9.99",
            "megachefpack 19.99", "beginnerpack 2.99", "5gems 0.99", "45gems 4.99", "100gems 9.99", "upgradelifes 1.99" })
        {
            // Each entry is an id and a price: "5gems 0.99" becomes product
            // com.cook.cookinggamescafe.5gems at 0.99 USD. The price is parsed with the invariant
            // culture, so the dot reads as a decimal point on any machine.
            var pair = entry.Split(' ');
            UnityPurchasing.catalogue["com.cook.cookinggamescafe." + pair[0]] =
                new ProductMetadata { localizedPrice = decimal.Parse(pair[1], CultureInfo.InvariantCulture), isoCurrencyCode = "USD" };
        }

        // These four are activated last, after every field above is set, so the Awake and OnEnable
        // of their behaviours see those fields. The win and lose children of game stay inactive,
        // so GameLost is not woken.
        foreach (var screen in new[] { sound, topbar, map, game })
            screen.SetActive(true);
    }

    /// <summary>One of the player's actions; an empty or unknown line changes nothing.</summary>
    public void Do(string line)
    {
        // Splits at the first space only, so "pref Name two words" keeps "Name two words" whole.
        // An empty line gives the verb "" and falls to default.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "open":
            case "close":
                // Activating wakes the behaviours in the subtree; the frame run at the end of Do
                // then gives them Start and a first Update.
                Find(rest).SetActive(words[0] == "open");
                break;
            case "click":
                var button = Find(rest);
                // Selected before the handler runs, so a handler that reads the selected object
                // sees this button.
                EventSystem.current.currentSelectedGameObject = button;
                buttons[button]();
                break;
            case "key":
                // "key UpArrow 0.5" holds UpArrow through ceil(0.5 × 60) = 30 frames, then
                // releases it; no extra frame follows.
                var key = Enum.Parse<KeyCode>(rest.Split(' ')[0]);
                Input.heldKeys.Add(key);
                Engine.Run(float.Parse(rest.Split(' ')[1], CultureInfo.InvariantCulture));
                Input.heldKeys.Remove(key);
                return;
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "pref":
                var pref = rest.Split(' ', 2);
                // A value that parses as an int is stored as one, so "pref Heart 3" is what
                // GetInt("Heart") reads; any other text is stored as a string. A line with no
                // value throws IndexOutOfRangeException.
                if (int.TryParse(pref[1], out int number))
                    PlayerPrefs.SetInt(pref[0], number);
                else
                    PlayerPrefs.SetString(pref[0], pref[1]);
                return;
            case "set":
                SetStatic(rest);
                return;
            case "material":
                Console.WriteLine(materials.Get(rest).name);
                return;
            case "show":
                Show();
                return;
            default:
                return;
        }
        // Only open, close and click reach this line; one frame lets the change take effect.
        Engine.Run(1f / 60f);
    }

    /// <summary>The scene's object at a path of names, as `coins/500Coins`.</summary>
    public GameObject Find(string path)
    {
        var names = path.Split('/');
        // The first name picks a root object, the earliest created of that name still in the
        // scene. Each later name must be a direct child, and inactive children are found too. A
        // missing step turns found to null and ends in ArgumentException. Prefabs stored with
        // Resources.Put are not roots, so Find can't reach them.
        var found = Engine.Roots.FirstOrDefault(g => g.name == names[0])?.transform;
        foreach (var name in names.Skip(1))
            found = found?.FindChild(name);
        return found?.gameObject ?? throw new ArgumentException("No object at " + path);
    }

    /// <summary>A static value that the rest of the game or the device sets: `Class.member VALUE`.</summary>
    static void SetStatic(string text)
    {
        // "set Application.internetReachability NotReachable" splits at the last dot into the type
        // Application and the member internetReachability. The type may be named in full or short,
        // from the game's assembly or the engine's; an unknown type makes First throw.
        var words = text.Split(' ', 2);
        int dot = words[0].LastIndexOf('.');
        var typeName = words[0].Substring(0, dot);
        var type = new[] { typeof(LevelScreen).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
            .First(t => t.FullName == typeName || t.Name == typeName);
        var member = type.GetMember(words[0].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static).First();
        var valueType = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
        // Enums are parsed by member name; any other type goes through Convert.ChangeType with the
        // invariant culture, so "set GameSetting.Num_Levels 4" stores the int 4.
        var value = valueType.IsEnum ? Enum.Parse(valueType, words[1]) : Convert.ChangeType(words[1], valueType, CultureInfo.InvariantCulture);
        if (member is PropertyInfo property)
            property.SetValue(null, value);
        else
            ((FieldInfo)member).SetValue(null, value);
    }

    static void Show()
    {
        foreach (var root in Engine.Roots.ToList())
            Show(root.transform, "");
        // After the tree come the last loaded build index (-1 before any load) and every saved
        // pref.
        Console.WriteLine("scene " + SceneManager.loadedBuildIndex);
        foreach (var pref in PlayerPrefs.all)
            Console.WriteLine($"pref {pref.Key} = {pref.Value}");
    }

    static void Show(Transform t, string parent)
    {
        // An inactive object hides its whole subtree, children included.
        if (!t.gameObject.activeInHierarchy)
            return;
        var path = parent + t.name;
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        var renderer = t.GetComponent<Renderer>();
        // Each active object prints as its slash path, such as level/txtLevel text "3", followed
        // by the sprite name and the material with its set floats where those components exist.
        Console.WriteLine(path + (text != null ? $" text \"{text.text}\"" : "") + (image != null ? $" sprite {image.sprite}" : "")
            + (renderer != null ? $" material {renderer.material}" : ""));
        foreach (Transform child in t)
            Show(child, path + "/");
    }

    static GameObject Screen(string name)
    {
        var screen = new GameObject(name);
        screen.SetActive(false);
        return screen;
    }

    /// <summary>
    /// Parented before SetActive, so activating a child under an inactive screen wakes nothing
    /// until the screen itself is activated.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    static Text Label(GameObject parent, string name) => Child(parent, name).AddComponent<Text>();

    static Text[] Labels(GameObject parent, string name, int count) => Enumerable.Range(0, count).Select(i => Label(parent, name + i)).ToArray();

    /// <summary>
    /// A button is a plain child object with no UI component; its only behaviour is the handler
    /// recorded here.
    /// </summary>
    GameObject Button(GameObject screen, string name, Action handler)
    {
        var button = Child(screen, name);
        buttons[button] = handler;
        return button;
    }

    /// <summary>Buttons whose handler reads the name of the button tapped.</summary>
    GameObject[] Buttons(GameObject screen, Action<string> handler, params string[] names) =>
        names.Select(name => Button(screen, name, () => handler(name))).ToArray();

    /// <summary>Sets a private [SerializeField] field, as Unity's loader does.</summary>
    static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}
