/*
 * Builds each scene as a tree of GameObjects. Register stores one builder per scene name in
 * Engine.Scenes, and Engine.Load runs the named builder and then wakes its active roots. Start and
 * Win hold only menu objects. 1F and 2F share BuildFloor, which builds the room, inactive prefab
 * templates, the player, two enemies, the stairs, the water, the HUD and props; the two floors
 * differ only in where the stairs lead. Small extension helpers return the GameObject, so
 * components, colliders and layers can be chained onto one Make call.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Experimental.U2D.Animation;
using UnityEngine.UI;

// The game's scenes, built in code in place of Unity's scene files. Missing art is a blank placeholder Sprite.
public static class Scenes
{
    public static void Register()
    {
        // Engine.Load runs a builder after killing the old scene's root objects that are not kept,
        // and wakes the new active roots afterwards, so every object of the scene exists before
        // any Awake runs.
        Engine.Scenes["Start"] = () =>
        {
            Make("Starter").AddComponent<Starter>().Fader = MakeFader();
            Make("TutorialToggle").With<TutorialToggle>();
            Make("Quitter").With<Quitter>();
        };
        // Only 1F names a next scene; 2F passes null and sets ToWinScreen instead.
        Engine.Scenes["1F"] = () => BuildFloor("2F", false);
        Engine.Scenes["2F"] = () => BuildFloor(null, true);
        Engine.Scenes["Win"] = () =>
        {
            MakeFader();
            Make("Resetter").With<Resetter>();
            Make("Quitter").With<Quitter>();
        };
    }

    /// <summary>
    /// With active false the object is switched off from creation, as the prefab root and an
    /// enemy's Dead child are.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Returns the GameObject rather than the component, so several components can be chained;
    /// AddComponent ends a chain where the component itself is needed.
    /// </summary>
    static GameObject With<T>(this GameObject g) where T : Component
    {
        g.AddComponent<T>();
        return g;
    }

    /// <summary>
    /// centreY lifts the box: Box(0.8f, 1.4f, 0.8f, 0.75f) spans y 0.05 to 1.45 above the object's
    /// origin.
    /// </summary>
    static GameObject Box(this GameObject g, float width, float height, float depth, float centreY = 0f, bool trigger = false)
    {
        var box = g.AddComponent<BoxCollider>();
        (box.size, box.center, box.isTrigger) = (new Vector3(width, height, depth), new Vector3(0f, centreY), trigger);
        return g;
    }

    static GameObject Layer(this GameObject g, string layer)
    {
        g.layer = LayerMask.NameToLayer(layer);
        return g;
    }

    static AudioSource Sound(string name, GameObject parent) => Make(name, parent.transform).AddComponent<AudioSource>();

    static SpriteRenderer Art(GameObject g)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(g.name);
        return r;
    }

    /// <summary>
    /// The Image is added before the Fader; Program's show reads the fader's alpha from that Image.
    /// </summary>
    static Fader MakeFader() => Make("Fader").With<Image>().AddComponent<Fader>();

    static void Rigs(GameObject g)
    {
        // Each of the eight rigs is a child of g with a SpriteSkin and its own art. RigReplace
        // sits on g itself and holds four plain rigs and four Static ones.
        GameObject Rig(string name)
        {
            var rig = Make(name, g.transform).With<SpriteSkin>();
            Art(rig);
            return rig;
        }

        var r = g.AddComponent<RigReplace>();
        (r.Left, r.Right, r.Up, r.Down) = (Rig("Left"), Rig("Right"), Rig("Up"), Rig("Down"));
        (r.LeftStatic, r.RightStatic, r.UpStatic, r.DownStatic) = (Rig("LeftStatic"), Rig("RightStatic"), Rig("UpStatic"), Rig("DownStatic"));
    }

    // A room of 20 by 20 around the origin, the player near its south wall, the stairs in the south-east corner.
    static void BuildFloor(string next, bool toWinScreen)
    {
        // A centre of -0.5 and a height of 1 put the floor's top at y 0; 22 by 22 reaches the
        // outer faces of the walls.
        Make("Floor", null, 0f, -0.5f).Layer("Floor").Box(22f, 1f, 22f);
        // The walls are centred at ±10.5 and are 1 thick, so their inner faces bound a 20 by 20
        // room from -10 to 10. A height of 4 around y 1 spans -1 to 3. The inner wall runs from x
        // -9 to -3 at z 4.
        foreach (var (name, x, z, width, depth) in new[] { ("WallN", 0f, 10.5f, 22f, 1f), ("WallS", 0f, -10.5f, 22f, 1f),
            ("WallE", 10.5f, 0f, 1f, 22f), ("WallW", -10.5f, 0f, 1f, 22f), ("InnerWall", -6f, 4f, 6f, 0.5f) })
            Make(name, null, x, 1f, z).Layer("Wall").Box(width, 4f, depth);
        Make("Camera", null, 0f, 20f).AddComponent<Camera>();
        Make("LevelData").AddComponent<LevelData>().MoraleTarget = 0.15f;

        // Templates sit under an inactive root: Engine.All and Load's waking skip them, so they
        // neither wake nor update while they stay there.
        var prefabs = Make("Prefabs", active: false).transform;
        var bullet = Make("Bullet", prefabs).Box(0.2f, 0.2f, 0.2f);
        bullet.AddComponent<Rigidbody>().useGravity = false;
        var b = bullet.AddComponent<Bullet>();
        (b.ShootSound, b.BounceSound, b.hitFX) = (Sound("ShootSound", bullet), Sound("BounceSound", bullet), Make("HitFX", prefabs));
        var granade = Make("Granade", prefabs).Box(0.25f, 0.25f, 0.25f);
        var body = granade.AddComponent<Rigidbody>();
        (body.mass, body.drag) = (0.07f, 2f);
        var g = granade.AddComponent<Granade>();
        (g.ShootSound, g.BounceSound) = (Sound("ShootSound", granade), Sound("BounceSound", granade));
        // A 4 by 4 trigger on a child marks the grenade's radius; show reports its MeshRenderer as
        // shown or hidden.
        Make("GranadeRadius", granade.transform).With<GranadeRadius>().With<MeshRenderer>().Box(4f, 1f, 4f, 0f, true);

        BuildPlayer(bullet, granade);
        // Each enemy starts at the x and z given and gets three waypoints. The path enemy is
        // placed at z 7, north of the inner wall at z 4.
        BuildEnemy("EnemyRandom", Enemy.Pathing.Random, 5f, 3f, new Vector3(3f, 0f, 1f), new Vector3(7f, 0f, 1f), new Vector3(5f, 0f, 5f));
        BuildEnemy("EnemyPath", Enemy.Pathing.Path, -6f, 7f, new Vector3(-8f, 0f, 7f), new Vector3(-4f, 0f, 7f), new Vector3(-6f, 0f, 8.5f));

        // The trigger is 2 units wide and centred 1 up, so it covers x 7 to 9 and z -9 to -7,
        // inside the south-east corner of the room.
        var stairs = Make("Stairs", null, 8f, 0f, -8f).Box(2f, 2f, 2f, 1f, true);
        var s = stairs.AddComponent<Stairs>();
        (s._cantAdvanceSound, s.AdvanceSound, s.Next, s.ToWinScreen) = (Sound("CantAdvanceSound", stairs), Sound("AdvanceSound", stairs), next, toWinScreen);
        (s.NotEnoughParent, s.AdvanceParent, s.Arrow) = (Make("NotEnoughParent", stairs.transform), Make("AdvanceParent", stairs.transform), Make("Arrow", stairs.transform, 0f, 2f));

        var w = Make("Water").AddComponent<WaterProgression>();
        // WaterBody is a child of Level, so it moves with Level. Min and Max sit at y -2 and 1,
        // and MinWidth and MaxWidth at x 2 and 22; these positions are the data handed to
        // WaterProgression.
        w.Level = Make("Level", w.transform).transform;
        (w.waterBody, w.Min, w.Max) = (Make("WaterBody", w.Level).transform, Make("Min", w.transform, 0f, -2f).transform, Make("Max", w.transform, 0f, 1f).transform);
        (w.MinWidth, w.MaxWidth) = (Make("MinWidth", w.transform, 2f).transform, Make("MaxWidth", w.transform, 22f).transform);

        BuildHud();
        Make("Floater1", null, -8f, 0f, -3f).With<Floater>();
        Make("Floater2", null, 3f, 0f, -3f).With<Floater>();
        var props = Make("RandomFloatingObjects");
        // Six empty anchors at x = 2i - 7, from -5 to 5, stand along z -9 by the south wall.
        for (int i = 1; i <= 6; i++)
            Make($"GameObject ({i})", props.transform, 2f * i - 7f, 0f, -9f);
        props.AddComponent<RandomFloatingObjects>().Prefabs = new[] { Make("Crate", prefabs), Make("Barrel", prefabs) };
        Make("RandomSprite", null, -9f, 0f, 9f).With<SpriteRenderer>().AddComponent<RandomSprite>().Sprites = new[] { new Sprite("PosterA"), new Sprite("PosterB") };
    }

    static void BuildPlayer(GameObject bullet, GameObject granade)
    {
        var player = Make("Player", null, 0f, 0f, -6f).Box(0.8f, 1.4f, 0.8f, 0.75f).With<MeshRenderer>();
        player.AddComponent<Rigidbody>().useGravity = false;
        // The player's RigReplace is on the player object itself, where show looks for it; an
        // enemy's RigReplace sits on a Rig child.
        Rigs(player);
        var p = player.AddComponent<Player>();
        // Scene data: holding Pleasure refills the bar faster than it drains.
        (p.PleasureIncrease, p.BulletPrefab, p.GranadePrefab) = (0.25f, bullet, granade);
        // BulletRoot is 0.5 up. The gun and the spawn point hang from it, with the spawn point 0.8
        // ahead in local z.
        p.BulletRoot = Make("BulletRoot", player.transform, 0f, 0.5f);
        p.GunParent = Make("GunParent", p.BulletRoot.transform);
        Make("SightLine", p.GunParent.transform).With<LineRenderer>().With<SightLine>();
        p.BulletSpawnPos = Make("BulletSpawnPos", p.BulletRoot.transform, 0f, 0f, 0.8f);
        // The aim line lives under its own LineParent, apart from the gun, and is given the spawn
        // point as BulletPos.
        p.LineParent = Make("LineParent", player.transform);
        var a = Make("AimLine", p.LineParent.transform).With<LineRenderer>().AddComponent<AimLine>();
        a.BulletPos = p.BulletSpawnPos.transform;
        (a.HitIndicator, a.HitIndicatorBehind) = (Make("HitIndicator", p.LineParent.transform).transform, Make("HitIndicatorBehind", p.LineParent.transform).transform);
        (p.NoPleasure, p.Ashamed, p.MoraleGainSound) = (Make("NoPleasure", player.transform), Make("Ashamed", player.transform), Sound("MoraleGainSound", player));
        (p.PleasureRnds, p.PleasureSounds) = (new SpriteRenderer[2], new AudioSource[2]);
        for (int i = 0; i < 2; i++)
        {
            var rnd = Make($"PleasureRnd{i + 1}", player.transform);
            (p.PleasureRnds[i], p.PleasureSounds[i]) = (Art(rnd), Sound($"PleasureSound{i + 1}", rnd));
        }
        Make("Particles", player.transform).With<ParticleSystem>().With<ParticleCollisionHandler>();
    }

    static void BuildEnemy(string name, Enemy.Pathing pathing, float x, float z, params Vector3[] waypoints)
    {
        var points = Make(name + "Waypoints").transform;
        foreach (var w in waypoints)
            Make("Waypoint", points, w.x, w.y, w.z);
        var enemy = Make(name, null, x, 0f, z).Layer("Enemy").With<NavMeshAgent>().Box(0.8f, 1.4f, 0.8f, 0.75f).With<BulletDestroyer>();
        enemy.AddComponent<Rigidbody>().isKinematic = true;
        var e = enemy.AddComponent<Enemy>();
        (e.Morale, e.MovementType, e.WaypointsParent) = (0.06f, pathing, points);
        e.SightParent = Make("SightParent", enemy.transform).Box(5f, 2f, 5f, 1f, true).transform;
        (e.HuntingIndicator, e.BaitIndicator) = (Make("HuntingIndicator", enemy.transform, 0f, 2f), Make("BaitIndicator", enemy.transform, 0f, 2f));
        foreach (var indicator in new[] { e.HuntingIndicator, e.BaitIndicator })
        {
            Art(indicator.With<ConstantWorldRotation>());
            indicator.SetActive(false);
        }
        (e.DeathSound, e.HitSound) = (Sound("DeathSound", enemy), Sound("HitSound", enemy));
        (e.DrainSound, e.SpottedSound) = (Sound("DrainSound", enemy), Sound("SpottedSound", enemy));
        (e.Normal, e.Dead) = (Make("Normal", enemy.transform), Make("Dead", enemy.transform, active: false));
        Rigs(Make("Rig", enemy.transform));
        Make("Particles", enemy.transform).With<ParticleSystem>();
        Make("ForceField", enemy.transform).With<ParticleSystemForceField>();
    }

    // Screen space: x and y are pixels.
    static void BuildHud()
    {
        var hud = Make("HUD").transform;
        MakeFader().transform.SetParent(hud);
        var bar = Make("MoraleBar", hud, 20f, 20f).With<Scrollbar>().AddComponent<MoraleBar>();
        bar.MoraleTarget = Make("MoraleTarget", bar.transform);
        (bar.MoraleTargetLeft, bar.MoraleTargetRight) = (Make("MoraleTargetLeft", bar.transform), Make("MoraleTargetRight", bar.transform, 200f));
        Make("PleasureBar", hud, 20f, 50f).With<Scrollbar>().With<PleasureBar>();
        Make("GranadeLoadInfo", hud, 20f, 80f).With<Image>().With<GranadeLoadInfo>();
        var drown = Make("DrownText", hud, 400f, 300f);
        drown.AddComponent<TextMeshProUGUI>().text = "You drowned";
        drown.AddComponent<DrownText>();
        var floor = Make("FloorInfo", hud).With<TextMeshProUGUI>().With<FloorInfo>();
        // The animation gets FloorInfo's transform as Text and two anchors at (400, 700) and (400,
        // 560) under itself.
        var anim = Make("FloorTextAnim", hud).AddComponent<FloorTextAnim>();
        (anim.Text, anim.Pos1, anim.Pos2) = (floor.transform, Make("Pos1", anim.transform, 400f, 700f).transform, Make("Pos2", anim.transform, 400f, 560f).transform);
    }
}
