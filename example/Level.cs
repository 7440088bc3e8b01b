/*
 * Creates the level's objects as a GameObject tree and sets the public fields of the game's
 * scripts by hand. Build goes from the camera and GameScript, through the UI, the four player
 * panels and slot displays, and the walled arena, to the prefabs; the tank prefab comes from Tank.
 * Any field that points at a prefab is set after that prefab exists. That is why the powerups come
 * after the mine and shell, the pickup after the powerups, and GameScript's and the station's
 * fields last. Every object is made by Make, which Box also uses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the level, scene 0, in code, as the Unity scene would hold it. Its prefabs are kept under the
/// inactive "Prefabs" object, so they never start or update.
/// </summary>
public static class Level
{
    public static void Build()
    {
        // The camera sits twenty units above the arena's centre, and the rotation below turns it
        // to look straight down. The MainCamera tag is what Camera.main looks for, and Program
        // reaches GameScript that way.
        var camera = Make("Main Camera", null, new Vector3(0, 20, 0));
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>();
        GameScript game = camera.AddComponent<GameScript>();

        var sun = Make("Sun").AddComponent<Light>();
        Make("FPS").AddComponent<Text>();
        var scores = Make("Scores").AddComponent<Text>();

        var canvas = Make("Canvas");
        var panels = new GameObject[4];
        for (int n = 1; n <= 4; n++)
        {
            panels[n - 1] = Make("P" + n, canvas);
            // Child order matters here. GetChild follows the order in which children were added,
            // and Program reads child 0 as the name text and child 1 as the lives text.
            Make("Name", panels[n - 1]).AddComponent<Text>();
            Make("Lives", panels[n - 1]).AddComponent<Text>();
            Make("Icon", panels[n - 1]).AddComponent<Image>();
            // GameObject.Find skips hidden panels, but GameScript can still reach them through
            // playerCanvases.
            panels[n - 1].SetActive(false);

            // Each player's slot display stands outside the walls at x = -30, with z = 10n - 25.
            // That gives z = -15, -5, 5 and 15 for players 1 to 4.
            var playerUI = Make("P" + n + "UI1", null, new Vector3(-30, 0, 10 * n - 25));
            var slotsCanvas = Make("P" + n + "Canvas", playerUI);
            for (int i = 0; i < 3; i++)
            {
                var slot = Make("Slot " + i, slotsCanvas);
                slot.AddComponent<Image>();
                var label = Make("Label", slot);
                label.AddComponent<RectTransform>();
                label.AddComponent<Text>();
            }
            Make("Slots", playerUI);
        }

        // Box sizes each object by its scale. The ground is 1 thick and centred at y = -0.5, so
        // its top is at y = 0. Each wall is 1 thick and centred at ±10.5, so its inner face is at
        // ±10, the ground's edge. The walls are 22 long, so they close the corners.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20)).tag = "Ground";
        Box("North Wall", new Vector3(0, 1, 10.5f), new Vector3(22, 2, 1));
        Box("South Wall", new Vector3(0, 1, -10.5f), new Vector3(22, 2, 1));
        Box("East Wall", new Vector3(10.5f, 1, 0), new Vector3(1, 2, 22));
        Box("West Wall", new Vector3(-10.5f, 1, 0), new Vector3(1, 2, 22));

        // Instantiate copies the source's own activeSelf and makes the copy a root. So a clone of
        // an active child such as Shell comes out active, even though its source sits under this
        // hidden parent.
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        var shell = Make("Shell", prefabs);
        shell.transform.localScale = new Vector3(0.2f, 0.2f, 0.4f);
        var bullet = shell.AddComponent<BulletScript>();
        bullet.speed = 10;
        bullet.bounces = 1;
        shell.AddComponent<Rigidbody>();
        shell.AddComponent<CapsuleCollider>();
        shell.AddComponent<AudioSource>();
        shell.AddComponent<TrailRenderer>();
        Make("Spark", shell);

        var mine = Make("Mine", prefabs);
        mine.transform.localScale = new Vector3(0.5f, 0.2f, 0.5f);
        var mineScript = mine.AddComponent<MineScript>();
        // These fields point at components of the mine and of its Timer child, so Instantiate
        // points them at the clone's own components.
        mineScript.mineRenderer = mine.AddComponent<MeshRenderer>();
        mineScript.mineLight = mine.AddComponent<Light>();
        mineScript.mineTimer = 10;
        var timer = Make("Timer", mine);
        mineScript.UI = timer.AddComponent<Canvas>();
        mineScript.timerImage = timer.AddComponent<Image>();
        timer.SetActive(false);
        mine.AddComponent<BoxCollider>();
        mine.AddComponent<SphereCollider>();
        mine.AddComponent<Rigidbody>();
        mine.AddComponent<AudioSource>();

        // The local function reads prefabs, mine and shell, so it may only be called after they
        // are built. Each powerup object is named after its type string.
        GameObject Powerup(string type, int uses)
        {
            var powerup = Make(type, prefabs);
            var script = powerup.AddComponent<PowerupScript>();
            script.type = type;
            script.uses = uses;
            // Ten entries, in the order of the types in PowerupScript.
            script.powerups = new GameObject[10];
            script.powerups[5] = mine;
            script.powerups[8] = shell;
            return powerup;
        }
        var mines = Powerup("Mines", 3);
        var machineGun = Powerup("Machine Gun", 10);
        machineGun.GetComponent<PowerupScript>().holdToFire = true;
        machineGun.GetComponent<PowerupScript>().automaticFireDelay = 0.1f;

        var pickup = Make("Pickup", prefabs);
        // These items are prefabs outside the pickup's hierarchy. A cloned pickup gets a new
        // array, but its entries still point at these same objects, not at copies.
        pickup.AddComponent<PickupScript>().items = new[] { mines, machineGun };
        pickup.AddComponent<BoxCollider>();
        pickup.AddComponent<AudioSource>();

        var laser = Make("Laser", prefabs);
        laser.tag = "Laser";
        var laserScript = laser.AddComponent<LaserScript>();
        laserScript.bounces = 2;
        laserScript.length = 4;
        laserScript.speed = 20;
        laserScript.body = Make("Beam", laser);
        laserScript.body.transform.localScale = new Vector3(0.05f, 0, 0.05f);
        laserScript.laserObject = laser;
        laser.AddComponent<Rigidbody>();
        laser.AddComponent<BoxCollider>();

        // The remaining fields are set here. There are four spawn points at (±7, ±7), 3 units in
        // from the walls' inner faces, and per-player arrays of length 4, matching the four
        // panels.
        game.tank = Tank(prefabs, shell);
        game.positions = new[] { new Vector2(-7, -7), new Vector2(7, 7), new Vector2(-7, 7), new Vector2(7, -7) };
        game.playersJoining = true;
        game.joysticks = new bool[4];
        game.scores = new int[4];
        game.scoresText = scores;
        game.playerCanvases = panels;
        game.level = 1;
        game.useDayNightCycle = true;
        game.dayNightDuration = 30;
        game.sunlight = sun;
        game.showFPS = true;

        var station = Make("Station").AddComponent<StationScript>();
        station.stationOccupied = true;
        station.waitingTime = 5;
        station.items = new[] { pickup };
    }

    /// <summary>
    /// Builds the tank prefab under prefabs. It fills TankScript with settings, six materials,
    /// three clips and the tank's own child transforms, then adds a rocket pod; shell goes into its
    /// bullet field.
    /// </summary>
    static GameObject Tank(GameObject prefabs, GameObject shell)
    {
        var tank = Make("Tank", prefabs);
        tank.tag = "Player";
        tank.AddComponent<Rigidbody>();
        tank.AddComponent<AudioSource>();
        var script = tank.AddComponent<TankScript>();
        script.lives = 2;
        script.speed = 5;
        // The six colours give six materials. For i = 0 to 4 the names are "Colour 0" to "Colour
        // 4", and i = 5, the dark grey, is named "Wreck".
        Color[] colors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0), new Color(1, 1, 1), new Color(0.2f, 0.2f, 0.2f) };
        script.materials = new Material[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            script.materials[i] = new Material { name = i < 5 ? "Colour " + i : "Wreck", color = colors[i] };
        }
        script.bullet = shell;
        script.sounds = new[] { new AudioClip { name = "Fire" }, new AudioClip { name = "Wreck" }, new AudioClip { name = "Jump" } };
        script.firingEnergy = 3;
        script.currentFiringEnergy = 3;
        script.shotEnergy = 1;
        script.refillTime = 2;
        script.waitingTime = 1;
        script.maxRange = 8;
        script.maxDetectableRange = 10;
        script.jumpMaterial = new PhysicMaterial { name = "Jump" };

        // Body has no Rigidbody, so Engine.Collide delivers its contacts to the scripts on Body
        // and on the nearest parent with a Rigidbody. That parent is the Tank root, so TankScript
        // receives the hit that Program deals.
        var body = Make("Body", tank, new Vector3(0, 0.5f, 0));
        body.tag = "Player";
        body.AddComponent<BoxCollider>();
        script.body = body.transform;
        // Feet are 0.1 high and centred at y = 0.05, so they span y = 0 to 0.1, the bottom of the
        // tank.
        var feet = Make("Feet", tank, new Vector3(0, 0.05f, 0));
        feet.transform.localScale = new Vector3(0.9f, 0.1f, 0.9f);
        feet.AddComponent<BoxCollider>();
        var turret = Make("Turret", tank, new Vector3(0, 0.75f, 0));
        script.turret = turret.transform;
        turret.AddComponent<LineRenderer>();
        script.gunPoint = Make("GunPoint", turret, new Vector3(0, 0, 0.8f)).transform;
        script.launchPoint = Make("LaunchPoint", turret, new Vector3(0, 0.5f, 0.3f)).transform;
        script.launchPoint.localEulerAngles = new Vector3(-45, 0, 0);
        script.coloredPieces = new Renderer[]
        {
            body.AddComponent<MeshRenderer>(), turret.AddComponent<MeshRenderer>(),
            Make("Left Track", tank, new Vector3(-0.6f, 0.2f, 0)).AddComponent<MeshRenderer>(),
            Make("Right Track", tank, new Vector3(0.6f, 0.2f, 0)).AddComponent<MeshRenderer>()
        };
        script.aimingReticule = Make("Reticule", tank);
        script.aimingReticule.AddComponent<SpriteRenderer>();
        script.aimingReticule.SetActive(false);
        script.smoke = Make("Smoke", tank);
        script.smoke.SetActive(false);
        script.energyBar = Make("Energy", tank).AddComponent<Slider>();
        script.energyBar.value = 300;

        var pod = Make("Rocket Pod", tank, new Vector3(0, 1.3f, -0.3f));
        var podScript = pod.AddComponent<OldPowerupScript>();
        // player points at the Tank root and each rockets entry at a child, so a cloned tank's pod
        // refers to that clone and to its own rockets.
        podScript.player = tank;
        podScript.rockets = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var rocket = Make("Rocket", pod, new Vector3(0.2f * i - 0.2f, 0, 0));
            rocket.transform.localScale = new Vector3(0.1f, 0.4f, 0.1f);
            var rocketScript = rocket.AddComponent<RocketScript>();
            rocketScript.force = 1000;
            rocketScript.ceiling = 10;
            rocket.AddComponent<Rigidbody>();
            rocket.AddComponent<CapsuleCollider>();
            podScript.rockets[i] = rocket;
        }
        return tank;
    }

    /// <summary>
    /// The parent setter keeps the new object's world position, which is the origin, so
    /// localPosition is set only afterwards. It then counts from the parent, and the default
    /// position leaves the object at the parent's origin.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, Vector3 position = default)
    {
        var made = new GameObject(name);
        if (parent != null)
        {
            made.transform.parent = parent.transform;
        }
        made.transform.localPosition = position;
        return made;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        var box = Make(name, null, position);
        box.transform.localScale = size;
        box.AddComponent<BoxCollider>();
        return box;
    }
}
