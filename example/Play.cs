// Plays Unity's part for the game: builds the scene in code (no scene files ship), runs the frame
// loop on typed input and prints what the screen shows. Every result comes from the scripts.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Play
{
    /// <summary>
    /// Fixed step per frame; wait turns seconds into a whole number of frames, so wait 0.05 runs 3
    /// frames and wait 0.02 runs round(1.2) = 1 frame.
    /// </summary>
    const float FrameTime = 1f / 60;
    /// <summary>
    /// Layer given to the bullet and enemy prefabs; Physics2D.Raycast only reports circles whose
    /// layer bit is in the mask it is passed.
    /// </summary>
    static readonly int Hittable = LayerMask.NameToLayer("Hittable");

    public static void Main()
    {
        BuildScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    /// <summary>
    /// Starts a new scene with the game's objects and prefabs.
    /// </summary>
    public static void BuildScene()
    {
        // The invariant culture makes float.TryParse read 0.5 and makes the screen print numbers
        // with a point, whatever the machine's locale. It is set here so that tests, which call
        // BuildScene directly, get it too.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // This must come first: every GameObject constructor registers the object with the engine,
        // and NewScene empties that list along with the contacts, the queued keys and the mouse
        // position.
        Engine.NewScene();

        // With the stub camera's WorldToScreenPoint this gives 600 / (2 × 5) = 60 pixels per world
        // unit, with the camera at the origin showing at pixel (400, 300). Mouse 760 300 is thus 6
        // units right of it.
        Camera mainCamera = Add<Camera>(Make("Main Camera"), "orthographicSize", 5f, "pixelWidth", 800, "pixelHeight", 600);

        GameObject bullet = Prefab("Bullet", "Bullet", Hittable);
        Add<Bullet>(bullet);
        Add<Rigidbody2D>(bullet);
        Add<CircleCollider2D>(bullet, "radius", 0.1f);
        Add<SpriteRenderer>(bullet, "sprite", Art("bullet"));

        GameObject player = Make("Player");
        player.tag = "Player";
        GameObject weapon = Make("Weapon", player);
        Add<SpriteRenderer>(weapon, "sprite", Art("pistol"));
        GameObject beam = Make("Beam", player);
        // Alpha 0 keeps the beam off the printed screen until a script raises it.
        Add<SpriteRenderer>(beam, "sprite", Art("beam"), "color", new Color(1, 1, 1, 0));
        Add<Player>(player, "mainCamera", mainCamera, "bulletPrefab", bullet, "weaponObject", weapon, "beamObject", beam);
        Add<InputsHandler>(player, "mainCamera", mainCamera);
        Add<Rigidbody2D>(player, "drag", 5f);
        Add<SpriteRenderer>(player, "sprite", Art("player"));
        Add<CircleCollider2D>(player);

        GameObject map = Make("Map");
        Add<Map>(map, "backgroundSprites", new[] { Art("background") });
        Add<SpriteRenderer>(map);
        Add<EdgeCollider2D>(map);

        Sprite[] heartsSprites = new Sprite[5];
        for (int i = 0; i < heartsSprites.Length; i++)
        {
            heartsSprites[i] = Art("heart " + i);
        }
        GameObject hearts = Make("Hearts");
        GameObject[] heart = new GameObject[3];
        for (int i = 0; i < heart.Length; i++)
        {
            heart[i] = Make("Heart " + (i + 1), hearts, -7 + i, 4.5f);
            Add<Image>(heart[i], "sprite", heartsSprites[4]);
        }
        Add<HeartsContainer>(hearts, "firstHeartObj", heart[0], "secondHeartObj", heart[1], "lastHeartObj", heart[2], "heartsSprites", heartsSprites);

        GameObject fps = Make("FPS", null, 6, 4.5f);
        Add<Text>(fps);
        GameObject weaponText = Make("Weapon Text", null, 5, -4.5f);
        Add<Text>(weaponText, "text", "Current Weapon : hitscan");

        GameObject waveBar = Make("Wave Bar", null, 0, 4.5f);
        GameObject slider = Make("Slider", waveBar, 0, 4.5f);
        Add<SpriteRenderer>(slider, "sprite", Art("wave bar"));
        Add<HpBar>(waveBar, "sliderObj", slider);
        Make("Enemy Container");

        GameObject[] enemies =
        {
            MakeEnemy("Static Shooter", 3, 1.5f, 0, enemyPattern.STATIC, true, bullet),
            MakeEnemy("Chaser", 2, 1, 2, enemyPattern.TOWARDS, false, bullet),
            MakeEnemy("Fleeing Shooter", 2, 2, 1, enemyPattern.FLEE, true, bullet),
            MakeEnemy("Fast Chaser", 1, 1, 3, enemyPattern.TOWARDS, false, bullet),
        };
        // The Spawner is made inside this prefab, so, like any child of an asset, it stays out of
        // the scene and runs no scripts until Instantiate copies Playtest.
        GameObject playtest = Prefab("Playtest", "Untagged", 0);
        Add<Spawner>(Make("Spawner", playtest, 4, 0), "continuous", true, "timeBetweenSpawns", 3f, "entityPrefabs", enemies, "hpBarObj", waveBar);

        Add<GameLogic>(Make("Game Logic"), "DEBUG_MODE", true, "_playerObj", player, "_mapObj", map, "_heartsContainerObj", hearts,
            "DEBUG_PLAYTEST_PREFAB", playtest, "DEBUG_FPS_COUNTER", fps, "DEBUG_WEAPON_TEXT", weaponText);
    }

    /// <summary>
    /// Takes one line of input: mouse X Y, click, key NAME or wait SECONDS; wait returns the screen.
    /// </summary>
    public static string Command(string line)
    {
        // Runs of spaces are ignored; an empty or blank line gives the verb "" and falls through
        // to can't read.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        if (verb == "mouse" && words.Length == 3 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
        {
            Input.mousePosition = new Vector3(x, y);
            return "";
        }
        if (verb == "click" && words.Length == 1)
        {
            // Press only queues the button: GetKeyDown sees it during the next frame, so a click
            // acts at the following wait.
            Input.Press(KeyCode.Mouse0);
            return "";
        }
        if (verb == "key" && words.Length == 2)
        {
            // Enum.TryParse also accepts numbers: key 2 would parse as Alpha1, whose value is 2,
            // so a leading digit is refused. IsDefined refuses values such as -1 that name no key.
            if (!Enum.TryParse(words[1], out KeyCode key) || !Enum.IsDefined(key) || char.IsDigit(words[1][0]))
            {
                return "no such key: " + words[1] + "\n";
            }
            Input.Press(key);
            return "";
        }
        if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
        {
            // The bound does not change between passes; a zero or negative wait runs no frame but
            // still prints the screen.
            for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            {
                Engine.Frame(FrameTime);
            }
            return Screen();
        }
        return "can't read: " + line + "\n";
    }

    /// <summary>
    /// A line for each live object that shows something, then a blank line.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject obj in Engine.SceneObjects())
        {
            SpriteRenderer renderer = obj.GetComponent<SpriteRenderer>();
            Text text = obj.GetComponent<Text>();
            Image image = obj.GetComponent<Image>();
            // && binds before ||: an object is skipped when it has nothing to show, or when its
            // sprite renderer is fully transparent, even if it also has text.
            if (renderer == null && text == null && image == null || renderer != null && renderer.color.a <= 0)
            {
                continue;
            }
            Vector3 position = obj.transform.position;
            screen.Append($"{obj.name} ({position.x:0.0}, {position.y:0.0})");
            // A sprite renderer's sprite wins over an image's, and text, if present, is printed in
            // quotes instead of any sprite name.
            Sprite sprite = renderer != null ? renderer.sprite : image?.sprite;
            screen.Append(text != null ? $" \"{text.text}\"" : sprite != null ? " " + sprite.name : "");
            if (renderer != null)
            {
                Color color = renderer.color;
                // Only colours other than white are printed; for example, a renderer at (1, 0.5,
                // 0.5, 1) adds colour 1 0.5 0.5 1.
                if (color.r != 1 || color.g != 1 || color.b != 1 || color.a != 1)
                {
                    screen.Append($" colour {color.r:0.##} {color.g:0.##} {color.b:0.##} {color.a:0.##}");
                }
                screen.Append((renderer.flipX ? " flipX" : "") + (renderer.flipY ? " flipY" : ""));
            }
            // Only an x scale other than 1 is printed, for example width 0.75 for a slider scaled
            // to three quarters.
            if (obj.transform.localScale.x != 1)
            {
                screen.Append($" width {obj.transform.localScale.x:0.##}");
            }
            screen.AppendLine();
        }
        return screen.AppendLine().ToString();
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject obj = new GameObject(name);
        // The parent is set before the position, so x and y are world coordinates: the position
        // setter subtracts the parent's position, giving Slider at (0, 4.5) under Wave Bar at (0,
        // 4.5) a local position of (0, 0).
        obj.transform.parent = parent?.transform;
        obj.transform.position = new Vector3(x, y);
        return obj;
    }

    /// <summary>
    /// A prefab: an asset that Instantiate copies into the scene.
    /// </summary>
    static GameObject Prefab(string name, string tag, int layer)
    {
        GameObject prefab = Make(name);
        // isAsset keeps the object and its children out of SceneObjects, so Find, the frame loop,
        // physics and the printed screen all skip it.
        prefab.isAsset = true;
        prefab.tag = tag;
        prefab.layer = layer;
        return prefab;
    }

    static GameObject MakeEnemy(string name, int health, float attackDowntime, float movementSpeed, enemyPattern pattern, bool shoots, GameObject bulletPrefab)
    {
        GameObject enemy = Prefab(name, "Enemy", Hittable);
        Add<Enemy>(enemy, "health", health, "attackDowntime", attackDowntime, "MovementSpeed", movementSpeed, "pattern", pattern, "shoots", shoots, "bulletPrefab", bulletPrefab);
        Add<SpriteRenderer>(enemy, "sprite", Art(name.ToLower()));
        Add<CircleCollider2D>(enemy);
        return enemy;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// Adds a component and sets its fields by name, as the engine's scene loader does.
    /// </summary>
    static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
    {
        T component = obj.AddComponent<T>();
        // Arguments alternate field name and value. A name that GetField cannot find gives null,
        // and the SetValue call then throws a NullReferenceException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }
}
