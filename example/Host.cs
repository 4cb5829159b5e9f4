// Plays the Unity engine's part for the game: builds the scenes "Main" and "Game" in code (no scene
// files), turns typed commands into the taps, keys and contacts that Unity would deliver, reports
// the contacts of walking monsters that physics would report, and prints the screen as text.
// Art is a blank placeholder: sprites, audio clips and animator controllers are named and empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Name of the scene whose builder ran last; Run checks it to allow a command, and Screen checks it
/// to pick which layout to print.
/// </summary>
public static class Host
{
    // The maps' tile size in world units (64 px at 100 px a unit).
    private const float Tile = 0.64f;

    public static string scene;
    /// <summary>
    /// Monster and obstacle pairs now within reach. A contact is sent only when a pair is added, so
    /// it fires once on entering rather than every frame, and a pair is dropped on parting so that
    /// a later approach fires again. Pairs are ordered, so two monsters that meet hold both (A, B)
    /// and (B, A), and each receives a collision.
    /// </summary>
    private static readonly HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

    /// <summary>Clears all that a previous start left, registers the scenes and loads "Main".</summary>
    public static void Start()
    {
        // Destroys every scene object, including those that DontDestroyOnLoad kept and LoadScene
        // would spare; the list is copied first because each Destroy takes its object out of
        // Engine's list.
        foreach (GameObject go in Engine.Objects.ToList())
            UnityEngine.Object.Destroy(go);
        // LoadScene looks the builder up by name, so a scene must be registered before it is
        // loaded.
        SceneManager.builders["Main"] = BuildMain;
        SceneManager.builders["Game"] = BuildGame;
        SceneManager.LoadScene("Main");
        // Lets Engine call Start on the new scripts, so the menu buttons carry their numbers and
        // stars before the first Screen; five frames are 0.1 s at the 0.02 s step.
        Frames(5);
    }

    /// <summary>
    /// An empty asset whose only content is its name, which the audio stub prints when a clip
    /// plays.
    /// </summary>
    private static T Blank<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    private static Text Label(GameObject parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    /// <summary>
    /// The Animator is added first because AddComponent runs a script's Awake at once on a scene
    /// object, and a GetComponent there finds only components already present.
    /// </summary>
    private static PanelLoadingController LoadingPanel()
    {
        GameObject panel = new GameObject("PanelLoading");
        panel.AddComponent<Animator>();
        panel.SetActive(false);
        return panel.AddComponent<PanelLoadingController>();
    }

    private static void BuildMain()
    {
        scene = "Main";
        MainController main = new GameObject("MainController").AddComponent<MainController>();
        // Each .tmx file in the Levels folder beside the program, in ordinal order of its path,
        // which decides the level numbers: Level10.tmx comes before Level2.tmx, since '1' sorts
        // before '2'.
        main.levelAssets = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Levels"), "*.tmx")
            .OrderBy(f => f, StringComparer.Ordinal).Select(f => new TextAsset(File.ReadAllText(f))).ToArray();

        GameObject soundObject = new GameObject("SoundController");
        // Added before SoundController, whose Awake takes the AudioSource with GetComponent at
        // once.
        soundObject.AddComponent<AudioSource>();
        SoundController sound = soundObject.AddComponent<SoundController>();
        sound.buttonHit = Blank<AudioClip>("ButtonHit");
        sound.gameOver = Blank<AudioClip>("GameOver");
        sound.levelComplete = Blank<AudioClip>("LevelComplete");
        sound.starHit = Blank<AudioClip>("StarHit");
        sound.coinPurchase = Blank<AudioClip>("CoinPurchase");
        sound.enemyHit = Blank<AudioClip>("EnemyHit");

        ButtonController menu = new GameObject("ButtonController").AddComponent<ButtonController>();
        menu.panelLoading = LoadingPanel();
        menu.levelButtons = new LevelButtonController[MainController.instance.levelAssets.Length];
        for (int i = 0; i < menu.levelButtons.Length; i++)
        {
            // Screen finds each button's Text child and its Star 1 to Star 3 children by these
            // names.
            GameObject button = new GameObject("Level " + (i + 1));
            Label(button, "Text");
            for (int star = 1; star <= 3; star++)
                Child(button, "Star " + star);
            menu.levelButtons[i] = button.AddComponent<LevelButtonController>();
        }
    }

    /// <summary>
    /// A prefab stays off Engine's scene list and wakes no scripts until copied; its trigger flag
    /// decides which contacts Touchable lets reach its copies.
    /// </summary>
    private static GameObject Prefab(string name, string tag, bool trigger = false)
    {
        GameObject prefab = Engine.Prefab(name, tag);
        prefab.AddComponent<Collider2D>().isTrigger = trigger;
        return prefab;
    }

    /// <summary>
    /// The monster's scripts wake only in copies made from it, which clone these field values;
    /// LandMonster is built with canDie true and Zombie with false.
    /// </summary>
    private static GameObject Monster(string name, bool canDie)
    {
        GameObject prefab = Prefab(name, "Monster");
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<Animator>();
        MonsterController monster = prefab.AddComponent<MonsterController>();
        monster.speed = 1f;
        monster.canDie = canDie;
        monster.timeRestore = 2f;
        return prefab;
    }

    private static void BuildGame()
    {
        scene = "Game";
        touching.Clear();
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        // An orthographic size of 5 is half the view's height, so the view is 10 units high and,
        // at aspect 1.6, 16 units wide.
        camera.orthographicSize = 5;
        camera.aspect = 1.6f;
        GameObject background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().bounds.size = new Vector3(20, 10, 0);

        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.mainCamera = camera;
        game.background = background;
        game.backgroundAssets = new[] { Blank<Sprite>("Background 1"), Blank<Sprite>("Background 2") };
        game.panelLoading = LoadingPanel();

        GameObject canvas = new GameObject("Canvas");
        // Screen reads these fields, not their names, to print the game's layout; the boxes start
        // inactive and print nothing until shown.
        game.scoreStats = Child(canvas, "ScoreStats");
        game.coinText = Label(game.scoreStats, "CoinText");
        game.scoreText = Label(game.scoreStats, "ScoreText");
        game.lifeStatus = Child(game.scoreStats, "LifeStatus").AddComponent<Image>();
        game.btResetHealth = Child(game.scoreStats, "ResetHealthButton");
        game.panelControl = Child(canvas, "PanelControl");
        game.pauseBox = Child(canvas, "PauseBox", false);
        game.gameOverBox = Child(canvas, "GameOverBox", false);
        game.overCoinText = Label(game.gameOverBox, "CoinText");
        game.overScoreText = Label(game.gameOverBox, "ScoreText");
        game.levelCompleteBox = Child(canvas, "LevelCompleteBox", false);
        game.completeCoinText = Label(game.levelCompleteBox, "CoinText");
        game.completeScoreText = Label(game.levelCompleteBox, "ScoreText");
        game.completeStar = new[] { 1, 2, 3 }.Select(i => Child(game.levelCompleteBox, "Star " + i)).ToArray();
        game.nextLevelButton = Child(game.levelCompleteBox, "NextLevelButton");
        game.imageBonusCoin = Child(game.levelCompleteBox, "ImageBonusCoin");
        game.resetHealthBox = Child(canvas, "ResetHealthBox", false);
        game.resetBoxMessage = Label(game.resetHealthBox, "Message");
        game.coinValueHealth = Label(game.resetHealthBox, "CoinValue");
        game.coinResetPrice = Label(game.resetHealthBox, "Price");

        // On a prefab AddComponent runs no Awake; PlayerController.Awake runs in each copy after
        // all its components are cloned, and finds this Rigidbody2D and Animator there.
        game.player = Prefab("Player", "Player");
        game.player.AddComponent<Rigidbody2D>();
        game.player.AddComponent<Animator>();
        game.player.AddComponent<PlayerController>();
        game.playerAnimator1 = Blank<RuntimeAnimatorController>("Player 1");
        game.playerAnimator2 = Blank<RuntimeAnimatorController>("Player 2");
        game.playerAnimator3 = Blank<RuntimeAnimatorController>("Player 3");
        game.ground = Prefab("Ground", "Ground");
        game.water = Prefab("Water", "Water");
        game.box = Prefab("Box", "Box");
        game.hideWall = Prefab("HideWall", "HideWall", true);
        game.coin = Prefab("Coin", "Coin", true);
        game.landMonster = Monster("LandMonster", true);
        game.zombie = Monster("Zombie", false);
        game.mushroom = Prefab("Mushroom", "Mushroom", true);
        game.mushroom.AddComponent<Animator>();
        game.mushroom.AddComponent<MushroomController>();
        // Tagged Untagged, which no command or monster contact looks for.
        game.coinBox = Prefab("CoinBox", "Untagged");
    }

    /// <summary>Runs frames, after each delivering the contacts of walking monsters.</summary>
    public static void Frames(int count)
    {
        // Contacts are checked after each frame, at the positions that frame's FixedUpdate moved
        // monsters to.
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
            MonsterContacts();
        }
    }

    private static List<GameObject> Touchable(string tag, bool trigger)
    {
        // Includes only objects with an enabled Collider2D whose trigger flag matches; an object
        // with none fails the pattern, and disabling the collider stops its contacts.
        return Engine.Objects.Where(o => o.CompareTag(tag) && o.GetComponent<Collider2D>() is Collider2D c
            && c.enabled && c.isTrigger == trigger).ToList();
    }

    /// <summary>A monster that comes within a tile of a box, hide wall or other monster in its row touches it.</summary>
    private static void MonsterContacts()
    {
        // Solid boxes, trigger hide walls and solid monsters; monsters are obstacles to one
        // another.
        List<GameObject> obstacles = Touchable("Box", false).Concat(Touchable("HideWall", true)).Concat(Touchable("Monster", false)).ToList();
        List<(GameObject, GameObject)> entered = new List<(GameObject, GameObject)>();
        foreach (GameObject monster in Touchable("Monster", false))
        {
            foreach (GameObject other in obstacles.Where(o => o != monster))
            {
                Vector3 d = other.transform.position - monster.transform.position;
                // Reach is under a tile across and under half a tile up or down: a monster at x
                // 1.0 and a box at 1.6 are 0.6 apart and touch; at 1.7 they are 0.7 apart, and the
                // pair is dropped.
                if (Math.Abs(d.x) >= Tile || Math.Abs(d.y) >= Tile / 2)
                    touching.Remove((monster, other));
                else if (touching.Add((monster, other)))
                    entered.Add((monster, other));
            }
        }
        // Delivered once all are found, so that the first to turn does not step out of the second's reach.
        foreach ((GameObject monster, GameObject other) in entered)
        {
            // The normal points along x from the obstacle to the monster: a monster at 1.0 meeting
            // a box at 1.6 gets (-1, 0), and equal x gives (0, 0).
            if (other.CompareTag("HideWall"))
                monster.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
            else
                monster.SendMessage("OnCollisionEnter2D", new Collision2D(other,
                    new Vector2(Math.Sign(monster.transform.position.x - other.transform.position.x), 0)));
        }
    }

    /// <summary>Delivers a contact with the live object of that tag that is nearest the player.</summary>
    private static void Touch(string tag, bool trigger, Action<GameObject> contact)
    {
        // Requires a Player object. Nearness is by x alone, and among equal distances the first in
        // Engine's list wins, because OrderBy keeps the original order.
        float x = Player().transform.position.x;
        GameObject target = Touchable(tag, trigger).OrderBy(o => Math.Abs(o.transform.position.x - x)).FirstOrDefault();
        if (target == null)
            Console.WriteLine("nothing to touch");
        else
            contact(target);
    }

    private static GameObject Player()
    {
        return Engine.Objects.FirstOrDefault(o => o.CompareTag("Player"));
    }

    /// <summary>Does one command as the player's tap, key or contact, then runs a few frames.</summary>
    public static void Run(string line)
    {
        // A blank line does nothing and runs no frames.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        GameController game = GameController.instance;
        // Level is allowed only in Main, every other command only in Game, and wait in both; for
        // left in Main, false differs from true, so it is refused.
        if (words[0] != "wait" && (words[0] == "level") != (scene == "Main"))
        {
            Console.WriteLine("'" + words[0] + "' is not a command of the " + scene + " scene");
            return;
        }
        switch (words[0])
        {
            // Level n is button n - 1. A missing or out-of-range number throws
            // IndexOutOfRangeException and a non-number throws FormatException, and Program
            // catches both.
            case "level": ButtonController.instance.levelButtons[int.Parse(words[1]) - 1].SelectLevel(); break;
            case "left": game.MoveLeft(); break;
            case "right": game.MoveRight(); break;
            case "stop": game.MoveStop(); break;
            case "jump": game.Jumping(); break;
            case "pause": game.PauseGame(); break;
            // The key counts as pressed for the next frame only, because Engine clears it at that
            // frame's end.
            case "esc": Engine.Press(KeyCode.Escape); break;
            case "resume": game.ResumeGame(); break;
            case "health": game.ShowResetHealthBox(); break;
            case "buy": game.BuyHealth(); break;
            case "close": game.HideResetHealthBox(); break;
            case "replay": game.ReplayGame(); break;
            case "next": game.NextLevel(); break;
            case "main": game.BackToMain(); break;
            case "wait":
                // Seconds become frames at the 0.02 s step, rounded: wait 1 runs 50 frames and
                // wait 0.1 runs 5. The number is read with a point whatever the locale, and wait
                // returns without the usual five frames.
                Frames((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
                return;
            // The player gets OnTriggerEnter2D with the coin's collider, as if it had walked into
            // the nearest coin.
            case "coin": Touch("Coin", true, coin => Player().SendMessage("OnTriggerEnter2D", coin.GetComponent<Collider2D>())); break;
            // Stomp and bump differ only in the normal reported to the monster: (0, -1) for stomp
            // and (1, 0) for bump.
            case "stomp": Touch("Monster", false, monster => monster.SendMessage("OnCollisionEnter2D", new Collision2D(Player(), new Vector2(0, -1)))); break;
            case "bump": Touch("Monster", false, monster => monster.SendMessage("OnCollisionEnter2D", new Collision2D(Player(), new Vector2(1, 0)))); break;
            // Here the mushroom, not the player, receives the message, with the player's collider.
            case "mushroom": Touch("Mushroom", true, mushroom => mushroom.SendMessage("OnTriggerEnter2D", Player().GetComponent<Collider2D>())); break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        // Five frames let the command's effects run through FixedUpdate, Update and due coroutines
        // before Screen prints.
        Frames(5);
    }

    private static string Shown(GameObject go, string text)
    {
        return go.activeSelf ? text : "";
    }

    /// <summary>The screen as text.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + scene + "\n");
        if (scene == "Main")
        {
            // One line per button: its label text and how many of its three Star children are
            // active.
            foreach (LevelButtonController button in ButtonController.instance.levelButtons)
                screen.AppendLine("level " + button.transform.Find("Text").GetComponent<Text>().text + "  stars "
                    + new[] { 1, 2, 3 }.Count(i => button.transform.Find("Star " + i).gameObject.activeSelf));
            return screen.ToString();
        }
        GameController game = GameController.instance;
        // Life prints as the width of the life image's rect; the restore-health and controls marks
        // follow only while their objects are active.
        screen.AppendLine(Shown(game.scoreStats, "coins " + game.coinText.text + "  score " + game.scoreText.text
            + "  life " + game.lifeStatus.rectTransform.sizeDelta.x + Shown(game.btResetHealth, "  [restore health]"))
            + Shown(game.panelControl, "  [controls]"));
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "player x {0:0.00}  camera x {1:0.00}",
            Player().transform.position.x, game.mainCamera.transform.position.x));
        screen.Append(Shown(game.pauseBox, "[paused]\n"));
        screen.Append(Shown(game.resetHealthBox, "[restore health] " + game.resetBoxMessage.text + "  coins "
            + game.coinValueHealth.text + "  price " + game.coinResetPrice.text + "\n"));
        screen.Append(Shown(game.gameOverBox, "[game over] coins " + game.overCoinText.text + "  score " + game.overScoreText.text + "\n"));
        screen.Append(Shown(game.levelCompleteBox, "[level complete] coins " + game.completeCoinText.text + "  score "
            + game.completeScoreText.text + Shown(game.imageBonusCoin, " (bonus coins)") + "  stars "
            + game.completeStar.Count(s => s.activeSelf) + Shown(game.nextLevelButton, "  [next level]") + "\n"));
        return screen.ToString();
    }
}
