// The engine's part for the game's scripts: builds the menu (scene 0) and the game (scene 1) in code, with
// blank named placeholders for art and sound, runs the stand-in's frame loop and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    const string Usage = "commands: wait S | tap NAME | press TYPE.METHOD [ARG] | ad finished|skipped|failed";

    /// <summary>
    /// Reads one command per line from standard input until the input ends. A command that is read
    /// is followed by a print of the scene. One that is not gets the usage line instead, and no
    /// frame runs, because Command returns before its frame.
    /// </summary>
    public static void Main()
    {
        Open();
        Show();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (Command(line)) Show();
            else Console.WriteLine(Usage);
        }
    }

    /// <summary>
    /// LoadScene only records scene 0 as pending, so it is this Frame that clears the objects and
    /// runs Menu, at the end of the frame. Called while a scene is already up, that frame first
    /// runs the old scene once more.
    /// </summary>
    public static void Open()
    {
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Play;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // Carries out one command and runs one frame; false for a command it can't read.
    public static bool Command(string line)
    {
        // RemoveEmptyEntries lets several spaces separate words. A blank line gives no words, and
        // its empty first word falls through to default.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            // InvariantCulture parses 0.5 with a dot in any locale. For example, wait 2 runs 100
            // frames of 0.02 s in Engine.Run, then one more below.
            case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds):
                Engine.Run(seconds);
                break;
            // Find gives null when no active object matches. Engine.Tap then still marks Fire1
            // down for the next frame, and the command counts as read.
            case "tap" when words.Length == 2:
                Engine.Tap(Find(words[1]));
                break;
            // Takes TYPE.METHOD and at most one argument. A name without exactly one dot, or no
            // matching type, method or script, makes Press return false, and then no frame runs.
            case "press" when words.Length is 2 or 3:
                if (!Press(words[1].Split('.'), words.Skip(2).Select(Argument).ToArray())) return false;
                break;
            case "ad" when words.Length == 2 && Enum.TryParse(words[1], true, out ShowResult result):
                Advertisement.Next = result;
                break;
            default:
                return false;
        }
        // Every command that is read ends with one frame, so a tap's effects, and the Fire1 press
        // it sets, show in the print that follows.
        Engine.Frame();
        return true;
    }

    // The first active object whose name starts with the given one, as `tap` picks it.
    public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name.StartsWith(name));

    static object Argument(string word) => bool.TryParse(word, out var b) ? b : int.TryParse(word, out var i) ? i : word;

    // A UI button: the public method of the scene's first script of that type, active or not.
    static bool Press(string[] name, object[] args)
    {
        // GetType looks only in the assembly that holds GameManager, and it needs the type's full
        // name, namespace included if the type has one.
        var type = typeof(GameManager).Assembly.GetType(name[0]);
        var method = name.Length == 2 && type != null ? type.GetMethod(name[1], args.Select(a => a.GetType()).ToArray()) : null;
        // The search covers every scene object, active or not, so a script on a hidden panel can
        // still be pressed. Templates passed to Engine.Prefab are out of Engine.Objects and are
        // never found.
        var script = method == null ? null : Engine.Objects.Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null);
        if (script == null) return false;
        // Reflection wraps what the method throws in TargetInvocationException. The inner
        // exception is reported, and the command still counts as read.
        try { method.Invoke(script, args); }
        catch (TargetInvocationException e) { Engine.Report((MonoBehaviour)script, e.InnerException); }
        return true;
    }

    public static void Show()
    {
        Console.WriteLine($"-- scene {Engine.Scene}, clock {Engine.Now:0.00} s");
        // Only objects active in the hierarchy print, in the order of Engine.Objects, which is the
        // order they were made in.
        foreach (var o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var p = o.transform.position;
            // Coordinates are rounded to whole units.
            var line = $"  {o.name} ({p.x:0}, {p.y:0})";
            if (o.GetComponent<Text>() is Text text) line += $" \"{text.text}\"";
            // An object without an Image, or whose Image has no sprite, prints no sprite.
            if (o.GetComponent<Image>()?.sprite is Sprite sprite) line += " sprite " + sprite.name;
            if (o.GetComponent<Slider>() is Slider slider) line += $" slider {slider.value:0.##}/{slider.maxValue:0.##}";
            // Only the animator flags that are true print, each in brackets, as in [die].
            if (o.GetComponent<Animator>() is Animator animator)
                line += string.Concat(animator.flags.Where(f => f.Value).Select(f => " [" + f.Key + "]"));
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// Each new GameObject joins the scene list as it is built. The sprite is a blank placeholder
    /// that carries only its name, which Show prints.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, string sprite = null)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        if (parent != null) o.transform.parent = parent.transform;
        if (sprite != null) o.AddComponent<Image>().sprite = new Sprite(sprite);
        return o;
    }

    static Text Label(string name, float x, float y, GameObject parent = null) => Make(name, x, y, parent).AddComponent<Text>();

    // As the scene loader sets a [SerializeField] private field.
    static void Serialize(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    /// <summary>
    /// HowTo and Play start inactive, so the load wakes neither. Their scripts get Awake only when
    /// SetActive(true) is called on them.
    /// </summary>
    static void Menu()
    {
        var total = Label("Total", 960, 900);
        total.gameObject.AddComponent<DestroyManager>().destroytxt = total;
        var panel = Make("HowTo", 960, 540, sprite: "howto");
        panel.AddComponent<howto>();
        panel.SetActive(false);
        var guide = Make("Guide", 960, 300, sprite: "guide page 1");
        // The page list starts with the sprite the guide already shows.
        guide.AddComponent<PointerImg>().spritehowto = new[] { new Sprite("guide page 1"), new Sprite("guide page 2") };
        var play = Make("Play", 960, 150);
        play.AddComponent<UIManager>();
        play.SetActive(false);
    }

    // An enemy prefab: its art, a body that moves and a box that meets the Player's.
    static GameObject Enemy(string name, string tag, float width, float height)
    {
        // The placeholder sprite shares the object's name, as in Tower1.
        var o = Make(name, sprite: name);
        o.tag = tag;
        o.AddComponent<Rigidbody2D>();
        o.AddComponent<Collider2D>().size = new Vector2(width, height);
        return o;
    }

    /// <summary>
    /// Templates are taken out of the scene with Engine.Prefab, so they neither update nor print.
    /// Scripts get live copies only through Instantiate, which points the copy's references into
    /// the copy's own tree.
    /// </summary>
    static void Play()
    {
        var audio = Make("Audio");
        audio.AddComponent<AudioSource>().clip = new AudioClip("bgm");
        audio.AddComponent<AudioManager>().clip = Enumerable.Range(0, 7).Select(i => new AudioClip(i.ToString())).ToArray();

        // Boomboom is added after Prefab. That call only removes the object from the scene list,
        // so the template still gets the script.
        var hit = Engine.Prefab(Make("Hit", sprite: "hit"));
        hit.AddComponent<Boomboom>();
        var minion = Enemy("Minion", "Enemy3", 80, 80);
        minion.AddComponent<EnemyMove>();
        var bullet = Enemy("Bullet", "Enemy3", 30, 30);
        bullet.AddComponent<Bullet>();
        var towers = Enumerable.Range(0, 3).Select(n =>
        {
            var tower = Enemy("Tower" + n, "Enemy", 150, 200);
            var stats = tower.AddComponent<EnemyStats>();
            (stats.enemynum, stats.enemyHP, stats.damage) = (n, n + 2, hit.GetComponent<Image>());
            stats.enemyspt = new[] { new Sprite($"Tower{n} damaged"), new Sprite($"Tower{n} destroyed") };
            tower.AddComponent<EnemyMove>();
            // ToArray runs this lambda once per tower, so each template leaves the scene here. The
            // spawner gets each template's Image to clone.
            return Engine.Prefab(tower).GetComponent<Image>();
        }).ToArray();
        var human = Enemy("Human", "Enemy2", 100, 150);
        human.AddComponent<HumanStat>().damage = hit;
        human.AddComponent<Animator>();
        human.AddComponent<EnemyMove>();
        human.AddComponent<Spawnbullet>().bullet = Engine.Prefab(bullet);
        var boss = Make("Boss", sprite: "Boss");
        boss.AddComponent<Animator>();
        var bossMove = boss.AddComponent<BossMove>();
        (bossMove.damage, bossMove.mon) = (hit, Engine.Prefab(minion));
        // BossHP is a child of the boss template, so cloning copies it along, and Instantiate
        // points the copy's hpslide at the copy's own slider.
        bossMove.hpslide = Make("BossHP", 0, 0, boss).AddComponent<Slider>();

        // The spawner holds Images of the templates, not GameObjects. Instantiate returns the
        // matching Image of each copy.
        var spawner = Make("Spawner").AddComponent<SpawnEnemy>();
        (spawner.enemy, spawner.human, spawner.boss) =
            (towers, Engine.Prefab(human).GetComponent<Image>(), Engine.Prefab(boss).GetComponent<Image>());

        // At x 150 with a box 200 wide, the Player covers x 50 to 250.
        var player = Make("Player", 150, 540, sprite: "player");
        player.tag = "Player";
        player.AddComponent<PlayerCollision>();
        player.AddComponent<Animator>();
        // Tall, so that bullets flying high still meet it.
        player.AddComponent<Collider2D>().size = new Vector2(200, 4000);

        var ui = Make("HUD").AddComponent<UIManager>();
        // Five hearts sit at x 110 to 350, 60 apart (50 + 60·i for i = 1 to 5), and go into
        // UIManager's private array.
        Serialize(ui, "playerHPImage", Enumerable.Range(1, 5).Select(i => Make("HP" + i, 50 + 60 * i, 1030, sprite: "heart")).ToArray());
        Serialize(ui, "timeText", Label("Time", 960, 1030));
        Serialize(ui, "destroyedTower", Label("Destroyed", 1500, 1030));
        ui.hpCharge = Make("Charge", 200, 960).AddComponent<Slider>();
        // The two result labels are children of Result, so hiding Result hides them too.
        var result = Make("Result", 960, 540, sprite: "result panel");
        result.AddComponent<ShowAdsOnStart>().zoneId = "";
        Serialize(ui, "resultPanel", result.GetComponent<Image>());
        ui.timetxt = Label("Result time", 960, 600, result);
        ui.hightimetxt = Label("Result best", 960, 500, result);
        // Made last, so that its clock runs before the HUD shows it (newer objects update first).
        Make("GameManager").AddComponent<GameManager>();
    }
}
