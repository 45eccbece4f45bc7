using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class GameTests
{
    /// <summary>
    /// A rig part counts as shown when its SpriteRenderer is enabled; a part with no SpriteRenderer
    /// throws here.
    /// </summary>
    static bool Shown(GameObject rig) => rig.GetComponent<SpriteRenderer>().enabled;
    /// <summary>
    /// Single throws unless Engine.All yields exactly one T, so each use also checks that there is
    /// only one.
    /// </summary>
    static T One<T>() => Engine.All<T>().Single();

    [Fact]
    public void StartingARunFadesOutAndLoadsTheFirstFloor()
    {
        Menu();
        // The menu value is 0.5, yet the last check expects the first floor's player to start at
        // 0.1.
        Statics.Morale = 0.5f;
        // After a second on the menu, the fade image must be fully transparent before the run
        // starts.
        Engine.Run(1f);
        var fade = Fader.Instance.GetComponent<Image>();
        Assert.Equal(0f, fade.color.a);
        Program.Run("call Starter.StartGame");
        // At 0.45 s the scene is still Start and the fade is nearly opaque, so the load waits for
        // the fade-out.
        Engine.Run(0.45f);
        Assert.Equal(("Start", true), (Scene, fade.color.a > 0.9f));
        // The extra 0.1 s and one frame let the pending load land, because loads apply at the end
        // of a frame.
        Engine.Run(0.1f);
        Engine.Step();
        Assert.Equal(("1F", 0.1f), (Scene, Player.Instance.Morale));
    }

    [Fact]
    public void TheTutorialsToggleOutlivesTheSceneLoad()
    {
        Menu();
        Statics.EnableTutorials = true;
        // Set false after being forced true; the check after the load shows that the static value
        // outlived the scene change.
        Program.Run("call TutorialToggle.Set false");
        Program.Run("call Starter.StartGame");
        Engine.Run(0.6f);
        Assert.Equal(("1F", false), (Scene, Statics.EnableTutorials));
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Menu();
        Program.Run("call Quitter.Quit");
        // Quitting raises the engine's quit flag and prints a line that contains quit.
        Assert.True(Engine.Quit && Output.Contains("quit"));
    }

    [Fact]
    public void TheAxesMoveThePlayerAndPickTheRig()
    {
        var p = Floor();
        var rig = p.GetComponent<RigReplace>();
        Input.SetAxis("Horizontal", 1f);
        // Half a second to the right shows the walking-right sprite, and letting go shows the
        // standing one.
        Engine.Run(0.5f);
        Assert.True(Shown(rig.Right) && !Shown(rig.DownStatic));
        Input.SetAxis("Horizontal", 0f);
        Engine.Run(0.1f);
        Assert.True(Shown(rig.RightStatic) && !Shown(rig.Right));
        // With pleasure at zero the player still walks down: x ends at the 1 from the rightward
        // walk and only z changes, to -6.3.
        p.Pleasure = 0f;
        Input.SetAxis("Vertical", -1f);
        Engine.Run(0.5f);
        Assert.Equal((1f, -6.3f), (Round(p.transform.position.x), Round(p.transform.position.z)));
    }

    [Fact]
    public void TheMouseAimsAndTheLinesStopAtWallsAndEnemies()
    {
        var p = Floor();
        // Aiming at (0, 6) points straight along +z. The aim line then has four points: the second
        // at the wall at z 10, the third back below z 0 after the bounce.
        Mouse(0f, 6f);
        Engine.Step();
        var line = p.LineParent.GetComponentInChildren<LineRenderer>();
        Assert.Equal((1f, 4, 10f), (p.BulletRoot.transform.forward.z, line.positionCount, line.GetPosition(1).z));
        var sight = p.GunParent.GetComponentInChildren<LineRenderer>();
        Assert.True(line.GetPosition(2).z < 0f && Round(Vector3.Distance(sight.GetPosition(0), sight.GetPosition(1))) == 5.5f);
        // From (7, -4), aiming along +x, the 5.5-long sight would reach x 12.5 but stops at x 10.
        p.transform.position = new Vector3(7f, 0f, -4f);
        Mouse(10f, -4f);
        Engine.Step();
        Assert.Equal(10f, Round(sight.GetPosition(1).x));

        p.transform.position = new Vector3(0f, 0f, -6f);
        // After the lured enemy has walked for 2 s, aiming at it must end the aim line's second
        // point within 1 unit of the enemy.
        var enemy = Lure();
        Engine.Run(2f);
        Mouse(enemy.transform.position.x, enemy.transform.position.z);
        Engine.Step();
        Assert.True(Vector3.Distance(p.LineParent.transform.GetChild(1).position, enemy.transform.position) < 1f);
    }

    [Fact]
    public void ABulletBouncesOffWallsAndIsDestroyedAfterItsLastBounce()
    {
        var p = Floor();
        // Firing once toward (10, -6) makes the player ashamed and prints the shoot sound.
        Mouse(10f, -6f);
        Hold("Fire1", 0.1f);
        var bullet = One<Bullet>();
        Assert.True(p.IsAshamed && Output.Contains("sound ShootSound"));
        Engine.Run(4f);
        // After 4 s the bullet's x velocity is negative, so it has come back off the wall it was
        // fired at.
        Assert.True(bullet.GetComponent<Rigidbody>().velocity.x < 0f);
        Assert.True(Until(() => !bullet, 50f));
        // Splitting on the bounce line gives one more piece than there are bounces, so five pieces
        // means exactly four bounces before the bullet was destroyed.
        Assert.Equal(4, Output.Split("sound BounceSound").Length - 1);
        Assert.Contains(Engine.All<Transform>(), t => t.gameObject.name == "HitFX");
    }

    [Fact]
    public void AGrenadeComesToRestLuresAnEnemyAndFades()
    {
        var p = Floor();
        var info = One<GranadeLoadInfo>().GetComponent<Image>();
        // While the grenade is out, the load indicator is grey and almost empty.
        var enemy = Lure(() => Assert.Equal((Color.gray, true), (info.color, info.fillAmount < 0.1f)));
        var granade = One<Granade>();
        // By the time the enemy is lured, the grenade is nearly at rest, visible, more than 2
        // units from the player, and the bait indicator is on.
        Assert.True(granade.GetComponent<Rigidbody>().velocity.magnitude < 0.5f && granade.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.True(Vector3.Distance(granade.transform.position, p.transform.position) > 2f && enemy.BaitIndicator.activeSelf);
        Engine.Run(0.4f);
        // The bait indicator grows past 12 within 0.4 s and is back at 8 by 0.7 s, when the
        // grenade indicator is full and white again.
        Assert.True(enemy.BaitIndicator.transform.localScale.x > 12f);
        Engine.Run(0.3f);
        Assert.Equal((8f, 1f, Color.white), (enemy.BaitIndicator.transform.localScale.x, info.fillAmount, info.color));
        // One frame after the grenade is gone, the enemy is no longer vulnerable and its indicator
        // is hidden.
        Assert.True(Until(() => !granade));
        Engine.Step();
        Assert.False(enemy.Vulnerable || enemy.BaitIndicator.activeSelf);
    }

    [Fact]
    public void HoldingPleasureRefillsItAndStopsThePlayerButNotAtFull()
    {
        var p = Floor();
        // At full pleasure, a short press starts nothing.
        Hold("Pleasure", 0.02f);
        Assert.False(p.Pleasuring);
        p.Pleasure = 0.5f;
        Input.SetAxis("Horizontal", 1f);
        // Starting from 0.5, a second of holding refills pleasure past 0.6, while the held right
        // axis leaves the player at x 0.
        Hold("Pleasure", 1f);
        Assert.True(p.Pleasure > 0.6f && p.transform.position.x == 0f && Output.Contains("sound PleasureSound"));
        // Exactly one pleasure renderer is on, and the gun and the aim line are hidden.
        Assert.Single(p.PleasureRnds, r => r.enabled);
        Assert.False(p.GunParent.activeSelf || p.LineParent.activeSelf);
    }

    [Fact]
    public void EnemiesPatrolTheirWaypoints()
    {
        Floor();
        foreach (var enemy in Engine.All<Enemy>())
        {
            // Waypoint positions come in child order; the -1 entry makes sure the first waypoint
            // reached is always recorded.
            var points = enemy.WaypointsParent.Cast<Transform>().Select(t => t.position).ToList();
            var visited = new System.Collections.Generic.List<int> { -1 };
            for (int i = 0; i < 600; i++)
            {
                Engine.Step();
                // A waypoint counts as reached within 0.01 units and is recorded again only after
                // another one in between, so standing still adds nothing.
                int at = points.FindIndex(w => Vector3.Distance(w, enemy.transform.position) < 0.01f);
                if (at >= 0 && visited[^1] != at)
                    visited.Add(at);
            }
            // Skip(1) drops the -1, and pairing each entry with the next gives the moves: 0, 1, 2,
            // 0 gives (0,1), (1,2), (2,0), the i to (i + 1) mod 3 order a path enemy must keep.
            var moves = visited.Skip(1).Zip(visited.Skip(2)).ToList();
            Assert.True(moves.Count >= 3 && (enemy.MovementType == Enemy.Pathing.Random || moves.All(m => m.Second == (m.First + 1) % 3)));
        }
    }

    [Fact]
    public void AnAshamedPlayerInSightIsHuntedAndDrained()
    {
        var p = Floor();
        var (hunter, other) = (Enemy("EnemyRandom"), Enemy("EnemyPath"));
        // Firing makes the player ashamed before the roaming enemy is put 2 units to the player's
        // right.
        Hold("Fire1", 0.05f);
        hunter.transform.position = p.transform.position + new Vector3(2f, 0f, 0f);
        Engine.Run(0.5f);
        Assert.True(hunter.Hunting && hunter.HuntingIndicator.activeSelf && Output.Contains("sound SpottedSound"));
        // Half a second of hunting takes the player below 0.1 morale and lifts the hunter above
        // 0.06.
        Assert.True(p.Morale < 0.1f && hunter.Morale > 0.06f);
        // The second enemy is put 2.8 units beyond the hunter, on the line from the player, and
        // must start hunting within 0.05 s.
        other.transform.position = hunter.transform.position + (hunter.transform.position - p.transform.position).normalized * 2.8f;
        Engine.Run(0.05f);
        Assert.True(other.Hunting);
        // With the player and the second enemy moved far apart, 3.2 s is enough for the shame and
        // the hunt to end.
        p.transform.position = new Vector3(-9f, 0f, 9f);
        other.transform.position = new Vector3(9f, 0f, 9f);
        Engine.Run(3.2f);
        Assert.False(p.IsAshamed || hunter.Hunting || hunter.HuntingIndicator.activeSelf);
    }

    [Fact]
    public void BulletsOnALuredEnemyStealItsMoraleUntilItDies()
    {
        var p = Floor();
        var enemy = Lure();
        Engine.Run(2f);
        Mouse(enemy.transform.position.x, enemy.transform.position.z);
        Hold("Fire1", 0.1f);
        // Bullets drain the lured enemy to 0.03 while the player holds 0.1, and no bullet is left
        // by then.
        Until(() => enemy.Morale < 0.05f);
        Assert.Equal((0.03f, 0.1f, 0), (enemy.Morale, p.Morale, Engine.All<Bullet>().Count));
        Hold("Fire1", 0.1f);
        Engine.Run(2f);
        // The second volley finishes it: the player goes from 0.1 to 0.13, and the enemy reaches 0
        // and shows its dead form.
        Assert.True(Round(p.Morale) == 0.13f && Output.Contains("sound HitSound") && Output.Contains("sound MoraleGainSound"));
        Assert.Equal((0f, true, false), (enemy.Morale, enemy.Dead.activeSelf, enemy.Normal.activeSelf));
        Assert.Contains("sound DeathSound", Output);

        // An ashamed player 1.5 units from the dead enemy is not hunted.
        Hold("Fire1", 0.05f);
        p.transform.position = enemy.transform.position + new Vector3(1.5f, 0f, 0f);
        Engine.Run(0.5f);
        Assert.False(enemy.Hunting);
    }

    [Fact]
    public void TheHudShowsMoralePleasureAndTheFloor()
    {
        var p = Floor();
        var anim = One<FloorTextAnim>();
        // The floor label starts at Pos1 reading 1F, is moving at 1.5 s and rests at Pos2 by 2 s.
        Assert.Equal((anim.Pos1.position, "1F"), (anim.Text.position, anim.Text.GetComponent<TextMeshProUGUI>().text));
        Engine.Run(1.5f);
        Assert.NotEqual(anim.Pos1.position, anim.Text.position);
        Engine.Run(0.5f);
        var m = One<MoraleBar>();
        Assert.Equal(anim.Pos2.position, anim.Text.position);
        // The scrollbar sizes match morale and pleasure, and the morale marker sits 15% of the way
        // from the left target to the right one.
        Assert.Equal((p.Morale, p.Pleasure), (m.GetComponent<Scrollbar>().size, One<PleasureBar>().GetComponent<Scrollbar>().size));
        Assert.Equal(Vector3.Lerp(m.MoraleTargetLeft.transform.position, m.MoraleTargetRight.transform.position, 0.15f), m.MoraleTarget.transform.position);
    }

    /// <summary>
    /// Sets morale, puts the player on the stairs and runs 0.1 s so the stairs can react. It looks
    /// the stairs up again, since after a load they belong to the new floor.
    /// </summary>
    static Stairs AtTheStairs(float morale)
    {
        Player.Instance.Morale = morale;
        Player.Instance.transform.position = One<Stairs>().transform.position;
        Engine.Run(0.1f);
        return One<Stairs>();
    }

    [Fact]
    public void TheStairsLeadOnOnlyWithEnoughMorale()
    {
        Floor();
        // At 0.1 morale the not-enough prompt shows, and interacting plays the refusal sound
        // without leaving 1F.
        var stairs = AtTheStairs(0.1f);
        Assert.True(stairs.NotEnoughParent.activeSelf && !stairs.AdvanceParent.activeSelf && !stairs.Arrow.activeSelf);
        Hold("Interact", 1f);
        Assert.True(Output.Contains("sound CantAdvanceSound") && Scene == "1F");
        // At 0.2 the advance prompt and the arrow show, and within 0.7 s the arrow's local z drops
        // by at least 0.1 without going below 0.
        AtTheStairs(0.2f);
        Assert.True(stairs.AdvanceParent.activeSelf && !stairs.NotEnoughParent.activeSelf && stairs.Arrow.activeSelf);
        float z = stairs.Arrow.transform.localPosition.z;
        Engine.Run(0.7f);
        Assert.InRange(stairs.Arrow.transform.localPosition.z, 0f, z - 0.1f);
        // Interacting then loads 2F with the 0.2 morale carried over, and doing the same at 2F's
        // stairs leads to Win.
        Hold("Interact", 1f);
        Engine.Step();
        Assert.Equal(("2F", 0.2f), (Scene, Player.Instance.Morale));
        AtTheStairs(0.2f);
        Hold("Interact", 1f);
        Assert.Equal("Win", Scene);
    }

    [Fact]
    public void TheWaterRisesAndDrownsThePlayer()
    {
        Floor();
        var w = One<WaterProgression>();
        var drown = One<DrownText>().GetComponent<TextMeshProUGUI>();
        // After 50 s the water stands halfway between Min and Max, its body is wider than
        // MinWidth's x, and the drown text is still invisible.
        Engine.Run(50f);
        Assert.Equal(Round((w.Min.position.y + w.Max.position.y) / 2f), Round(w.Level.position.y));
        Assert.True(w.waterBody.localScale.x > w.MinWidth.position.x && drown.color.a == 0f);
        // By 101 s the drown text is opaque, and 3 s later the menu is back; two pieces from
        // splitting on Loading. mean it was printed once since Menu.
        Engine.Run(51f);
        Assert.Equal(1f, drown.color.a);
        Engine.Run(3f);
        Assert.Equal(("Start", 2), (Scene, Output.Split("Loading.").Length));
    }

    [Fact]
    public void TheWinScreenReloadsTheMenu()
    {
        Menu();
        // Loads Win directly; the scene change from Reload shows only after one frame.
        Engine.Load("Win");
        Program.Run("call Resetter.Reload");
        Engine.Step();
        Assert.Equal("Start", Scene);
    }

    [Fact]
    public void PropsBobAndArePicked()
    {
        Floor();
        var floater = Engine.All<Floater>().First().transform;
        float y = floater.localPosition.y;
        Engine.Run(0.5f);
        // Half a second of bobbing moves a floater but keeps it within 0.005 of local zero.
        Assert.True(y != floater.localPosition.y && Mathf.Abs(floater.localPosition.y) <= 0.005f);
        var points = One<RandomFloatingObjects>().transform.Cast<Transform>().ToList();
        // Some but not all float points hold a picked object, and the sprite shown is one from the
        // list.
        Assert.InRange(points.Count(t => t.childCount == 1), 1, points.Count - 1);
        Assert.Contains(One<RandomSprite>().GetComponent<SpriteRenderer>().sprite, One<RandomSprite>().Sprites);
    }

    [Fact]
    public void NoShotOrGrenadeWhilePleasuringOrWithNoPleasure()
    {
        var p = Floor();
        p.Pleasure = 0.5f;
        // While pleasure is held, neither fire button spawns anything.
        Input.SetButton("Pleasure", true);
        Hold("Fire1", 0.1f);
        Hold("Fire2", 0.1f);
        Input.SetButton("Pleasure", false);
        // After 1.5 s with pleasure released, an empty pleasure bar blocks both buttons too.
        Engine.Run(1.5f);
        p.Pleasure = 0f;
        Hold("Fire1", 0.1f);
        Hold("Fire2", 0.1f);
        Assert.Empty(Engine.All<Bullet>().Concat<Component>(Engine.All<Granade>()));
    }

    [Fact]
    public void ABulletBouncesOffAnEnemyThatIsNotLured()
    {
        Floor();
        var enemy = Enemy("EnemyRandom");
        Mouse(0f, 6f);
        Hold("Fire1", 0.05f);
        Engine.Run(1f);
        // After 1 s the roaming enemy is put at z -1.5, in the bullet's path. A negative z
        // velocity 0.2 s later means the bullet bounced off it, and the unlured enemy's morale
        // stays at 0.06.
        enemy.transform.position = new Vector3(0f, 0f, -1.5f);
        Engine.Run(0.2f);
        Assert.True(One<Bullet>().GetComponent<Rigidbody>().velocity.z < 0f && enemy.Morale == 0.06f);
    }

    [Fact]
    public void APlayerNotAshamedOrBehindAWallIsNotHunted()
    {
        var p = Floor();
        var enemy = Enemy("EnemyPath");
        // Each row puts the path enemy 2.5 units in z ahead of the player at the row's x: not
        // ashamed at -6, ashamed at -6, and ashamed at -1. Only the last row is hunted.
        foreach (var (x, ashamed, hunted) in new[] { (-6f, false, false), (-6f, true, false), (-1f, true, true) })
        {
            if (ashamed)
                Hold("Fire1", 0.05f);
            enemy.transform.position = new Vector3(x, 0f, 5.5f);
            p.transform.position = new Vector3(x, 0f, 3f);
            Engine.Run(0.1f);
            Assert.Equal(hunted, enemy.Hunting);
        }
    }
}
