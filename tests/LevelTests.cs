/*
 * Plays the example level frame by frame through Game's helpers and checks, one test per script,
 * the state that script leaves behind: velocities, collider sizes, animator parameters, particle
 * flags, health values and log lines. Each test starts with Load, so a fresh level is built and
 * one keyless frame has already run before the first Frames call. Keys passed to Frames are held
 * for every frame of that call. Fixed positions such as 16.9, 42.2, 31 or 53 put the player where
 * it touches a particular object of the level.
 */
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// One test for each thing the level's scripts do, played through the example's level.
/// </summary>
public class LevelTests
{
    [Fact]
    public void Run_PushesByTheCurve_FacesRight_AndBrakesWithDust()
    {
        Load();
        Frames(2, KeyCode.D);
        Rigidbody2D body = Body<PlayerController>();
        PlayerEffects effects = Find<PlayerEffects>();
        // Two frames holding D are expected to leave a run of exactly 40 × deltaTime to the right,
        // and the Right parameter set.
        Assert.Equal(40 * Time.deltaTime, body.velocity.x, 3);
        Assert.True(effects.playeranim.GetBool("Right"));

        Frames(40, KeyCode.D);
        // One released frame comes first so that the speed read here is the one the next released
        // frame brakes from. In that next frame the dust's start speed must be minus the run, and
        // the loss must match the braking curve at that speed. At a speed of 10, for example, the
        // loss is (20 + 10 × 9 / 9) × deltaTime, which is 30 × deltaTime.
        Frames(1);
        float speed = body.velocity.x;
        Frames(1);
        Assert.Equal(-speed, effects.StopParticle.startSpeed, 3);
        Assert.True(effects.StopParticle.isPlaying);
        Assert.Equal(speed - (20 + 10 * (speed - 1) / 9) * Time.deltaTime, body.velocity.x, 3);
    }

    [Fact]
    public void Jump_SetsJumpPowerAndPlaysTheParticle()
    {
        Load();
        Frames(1, KeyCode.Space);
        // A jump from the ground sets the upward velocity to exactly 7 in that frame and starts
        // the jump particle.
        Assert.Equal(7, Body<PlayerController>().velocity.y);
        Assert.True(Find<PlayerEffects>().JumpParticle.isPlaying);

        // Pressed against a wall on the ground layer in the air is not grounded.
        Obstacle(Level.GroundLayer, 3, 5, new Vector2(1, 10));
        // The wall spans x 2.5 to 3.5, so the player placed at 2 with zero velocity ends up
        // pressed against its left face by the five frames of D.
        Place<PlayerController>(2, 5);
        Body<PlayerController>().velocity = Vector2.zero;
        Frames(5, KeyCode.D);
        Frames(1, KeyCode.D, KeyCode.Space);
        // A velocity still pointing down after Space shows the jump was refused.
        Assert.True(Body<PlayerController>().velocity.y < 0);
    }

    [Fact]
    public void CrouchSlide_ReshapesThePlayerAndPushes_UntilWOrAJump()
    {
        Load();
        Frames(20, KeyCode.D);
        // LeftShift while running starts the slide. The speed is read after that frame so that the
        // next frame's push can be measured against it.
        Frames(1, KeyCode.D, KeyCode.LeftShift);
        Rigidbody2D body = Body<PlayerController>();
        BoxCollider2D box = Find<PlayerController>().boxCollider;
        Animator animator = Find<PlayerEffects>().playeranim;
        float speed = body.velocity.x;
        Frames(1, KeyCode.D);
        // The slide swaps the box from 1 × 2 to 2 × 1 and adds between 3 and 3.2 to the run in one
        // frame.
        Assert.Equal(new Vector2(2, 1), box.size);
        Assert.InRange(body.velocity.x, speed + 3, speed + 3.2f);
        Assert.True(animator.GetBool("Sliding"));
        Assert.True(animator.GetBool("Right"));
        Frames(20);
        // After twenty frames of sliding, the body's drag is expected to be 0.5.
        Assert.Equal(0.5f, body.drag);

        Frames(1, KeyCode.W);
        // W ends the slide and restores the 1 × 2 box.
        Assert.Equal(new Vector2(1, 2), box.size);
        Assert.False(animator.GetBool("Sliding"));
        Frames(20);
        body.velocity = Vector2.zero;
        // A jump and a hundred frames afterwards must still leave the standing 1 × 2 box.
        Frames(1, KeyCode.Space);
        Frames(100);
        Assert.Equal(new Vector2(1, 2), box.size);
    }

    [Fact]
    public void Slope_HoldsTheSlideWhileTouched()
    {
        Load();
        PlayerController player = Find<PlayerController>();
        // At x 26 the player is expected to be held in the slide with its 2-wide box. At x 35 both
        // the slide and the wide box are undone within 30 frames.
        Place<PlayerController>(26, 1);
        Frames(30);
        Assert.True(player.ForceSlide);
        Assert.Equal(2, player.boxCollider.size.x);

        Place<PlayerController>(35, 1);
        Frames(30);
        Assert.False(player.ForceSlide);
        Assert.Equal(1, player.boxCollider.size.x);
    }

    [Fact]
    public void Melee_AimsWithWasd_AndDamagesEnemiesInReach_SpacedByAttackTime()
    {
        Load();
        Transform aim = Find<PlayerCombat>().Attackpoint;
        Health target = Find<Health>();
        // With 5 health and no damage cooldown on the target, any gap between landed hits comes
        // from the player's attack time alone.
        target.MaxHealth = target.currenthealth = 5;
        target.dmgcooldown = 0;
        Place<PlayerController>(16.9f, 1);
        // On the ground, W aims up, D sets the point to (-1, 0) and A sets it to (1, 0). S does
        // not aim down there, so the point stays where A left it.
        Frames(1, KeyCode.W);
        Assert.Equal(new Vector2(0, 1), (Vector2)aim.localPosition);
        Frames(1, KeyCode.D);
        Assert.Equal(new Vector2(-1, 0), (Vector2)aim.localPosition);
        Frames(1, KeyCode.A);
        Frames(1, KeyCode.S);
        Assert.Equal(new Vector2(1, 0), (Vector2)aim.localPosition);

        // The first J takes one point. A J two frames later does nothing, while one after four
        // more frames lands. Attacks therefore need more than two frames between them, but no more
        // than seven.
        Frames(1, KeyCode.J);
        Assert.Equal(4, target.currenthealth);
        Frames(1);
        Frames(1, KeyCode.J);
        Assert.Equal(4, target.currenthealth);
        Frames(4);
        Frames(1, KeyCode.J);
        Assert.Equal(3, target.currenthealth);

        // In the air S aims down, and with W and D held together the point goes up.
        Frames(1, KeyCode.Space);
        Frames(1, KeyCode.S);
        Assert.Equal(new Vector2(0, -1), (Vector2)aim.localPosition);
        Frames(1, KeyCode.W, KeyCode.D);
        Assert.Equal(new Vector2(0, 1), (Vector2)aim.localPosition);
    }

    [Fact]
    public void PlayerDamage_HurtsPushesAndShakes_ThenLosesAtOne()
    {
        Load();
        PlayerHealth health = Find<PlayerHealth>();
        // At x 42.2 the player touches the enemy. It loses one of its 3 points, is pushed left and
        // plays the hurt particle, and the camera's z goes to -20 as the shake starts.
        Place<PlayerController>(42.2f, 1);
        Frames(1);
        Assert.Equal(2, health.CurrentHealth);
        Assert.True(Body<PlayerController>().velocity.x < 0);
        Assert.True(Find<PlayerEffects>().HurtParticle.isPlaying);
        Assert.Equal(-20, Camera.main.transform.position.z);

        // With one point left, and 30 frames for any cooldown to pass, touching the enemy again
        // logs Lost. The reload then builds a new PlayerHealth back at 3.
        health.CurrentHealth = 1;
        Frames(30);
        string log = Log(() =>
        {
            Place<PlayerController>(Find<Enemy_base>().transform.position.x - 0.8f, 1);
            Frames(2);
        });
        Assert.Contains("Lost", log);
        Assert.NotSame(health, Find<PlayerHealth>());
        Assert.Equal(3, Find<PlayerHealth>().CurrentHealth);
    }

    [Fact]
    public void WinBox_ReloadsTheLevelWhenThePlayerEnters()
    {
        Load();
        PlayerController player = Find<PlayerController>();
        string log = Log(() =>
        {
            // Entering the win box at x 53 logs Beat Level and reloads, so a new player stands at
            // the spawn point (0, 1).
            Place<PlayerController>(53, 1);
            Frames(1);
        });
        Assert.Contains("Beat Level", log);
        Assert.NotSame(player, Find<PlayerController>());
        Assert.Equal(new Vector2(0, 1), (Vector2)Find<PlayerController>().transform.position);
    }

    [Fact]
    public void GameManager_SurvivesTheReload()
    {
        Load();
        G_Manager manager = Find<G_Manager>();
        Health target = Find<Health>();
        // After Lose, the next frame finds a new Health target but the same G_Manager.
        manager.Lose();
        Frames(1);
        Assert.NotSame(target, Find<Health>());
        Assert.Same(manager, Find<G_Manager>());
    }

    [Fact]
    public void EnemyPatrol_WalksAndTurnsAtTheLedge_ThenWaits()
    {
        Load();
        Enemy_base enemy = Find<Enemy_base>();
        Animator animator = enemy.GetComponent<Animator>();
        Frames(1);
        // After one frame the enemy walks right at exactly 3 with walking set.
        Assert.Equal(3, Body<Enemy_base>().velocity.x);
        Assert.True(animator.GetBool("walking"));

        // Placed at the ledge at x 49, the enemy faces left and stops within 10 frames, then walks
        // left at -3 after 25 more.
        Place<Enemy_base>(49, 0.5f);
        Frames(10);
        Assert.True(enemy.transform.right.x < 0);
        Assert.False(animator.GetBool("walking"));
        Frames(25);
        Assert.Equal(-3, Body<Enemy_base>().velocity.x);
        Assert.True(animator.GetBool("walking"));
    }

    [Fact]
    public void EnemyCharge_SpotsThePlayerAhead_TurnsRedAndSpeedsUp()
    {
        Load();
        // With the player at x 46, the enemy charges and turns red. Its velocity of 3 is scaled by
        // 1 + 2 × deltaTime in that step.
        Place<PlayerController>(46, 1);
        Frames(2);
        Enemy_base enemy = Find<Enemy_base>();
        Assert.True(enemy.charging);
        Assert.Equal(Color.red, enemy.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(3 * (1 + 2 * Time.deltaTime), Body<Enemy_base>().velocity.x, 3);

        // Out of sight, where its ray meets nothing, it goes back to patrol once the charge ends.
        enemy.speed = 1;
        Place<PlayerController>(0, 1);
        // Within 60 frames the charge must have ended and the sprite gone back to white.
        Frames(60);
        Assert.False(enemy.charging);
        Assert.Equal(Color.white, enemy.GetComponentInChildren<SpriteRenderer>().color);
    }

    [Fact]
    public void EnemyHealth_TheSlashKnocksBackAndPauses_ThenRestores()
    {
        Load();
        Enemy_base enemy = Find<Enemy_base>();
        enemy.ChargeTime = 5;
        Place<PlayerController>(45.2f, 1);
        Frames(2);
        // One slash leaves the enemy at 2, knocks it left and raises its drag to 2. It also stops
        // the enemy's movement and sets Hurt.
        Frames(1, KeyCode.J);
        Rigidbody2D body = Body<Enemy_base>();
        Assert.Equal(2, Find<EnemyHealth>().currenthealth);
        Assert.True(body.velocity.x < 0);
        Assert.Equal(2, body.drag);
        Assert.False(enemy.canmove);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Hurt"));

        // Sixteen frames later a second slash lands. After 51 more frames the enemy moves again,
        // with its drag back to 0.
        Frames(15);
        Frames(1, KeyCode.J);
        Assert.Equal(1, Find<EnemyHealth>().currenthealth);
        Frames(51);
        Assert.True(enemy.canmove);
        Assert.Equal(0, body.drag);
    }

    [Fact]
    public void Health_TheSlashHurtsTheTarget_ThenKillsIt()
    {
        Load();
        Health target = Find<Health>();
        Place<PlayerController>(16.9f, 1);
        // The first slash leaves the target at 1 and sets Hurt. The second, 16 frames later,
        // destroys it, so no Health is found.
        Frames(1, KeyCode.J);
        Assert.Equal(1, target.currenthealth);
        Assert.True(target.GetComponent<Animator>().GetBool("Hurt"));
        Frames(15);
        Frames(1, KeyCode.J);
        Assert.Null(Find<Health>());
    }

    [Fact]
    public void EnemyEffects_MirrorWalking_AndSetHurt()
    {
        Load();
        Enemy_base enemy = Find<Enemy_base>();
        Animator animator = enemy.GetComponent<Animator>();
        // Walking is already true after Load, and clearing canmove clears it by the next frame.
        // Hurt, by contrast, is set at once by the direct call, without any frame.
        Assert.True(animator.GetBool("walking"));
        enemy.canmove = false;
        Frames(1);
        Assert.False(animator.GetBool("walking"));
        enemy.GetComponentInChildren<EnemyEffects>().Hurt();
        Assert.True(animator.GetBool("Hurt"));
    }

    [Fact]
    public void PlayerEffects_ShowTheSlashTurnedByDirection_ForSlashTime()
    {
        Load();
        SpriteRenderer slash = Find<PlayerEffects>().SlashSprite;
        // Up with J shows the slash turned to -90 degrees about z. It is hidden again within six
        // frames, and left with J turns it to 180.
        Frames(1, KeyCode.W, KeyCode.J);
        Assert.True(slash.enabled);
        Assert.Equal(new Vector3(0, 0, -90), slash.transform.localEulerAngles);
        Frames(6);
        Assert.False(slash.enabled);
        Frames(1, KeyCode.A, KeyCode.J);
        Assert.Equal(new Vector3(0, 0, 180), slash.transform.localEulerAngles);
    }

    [Fact]
    public void Camera_FollowsByTheSmoothFraction_AndShakesBack()
    {
        Load();
        CameraFollow follow = Find<CameraFollow>();
        Place<PlayerController>(10, 1);
        // One frame after the player moves to x 10, the camera's x is expected at 7.5.
        Frames(1);
        Assert.Equal(7.5f, follow.transform.position.x, 3);
        Frames(30);
        Vector3 rest = follow.transform.position;
        // StartShake moves the camera to z -20 at once. Twelve frames later it is back exactly at
        // the position recorded before the shake.
        follow.StartShake(0.2f, 1);
        Assert.Equal(-20, follow.transform.position.z);
        Frames(12);
        Assert.Equal(rest, follow.transform.position);
    }

    [Fact]
    public void Parallax_MovesLayersByDepth_AndKeepsTheViewTiled()
    {
        Load();
        Parallax parallax = Find<Parallax>();
        // After 300 frames the parallax object is past x 30, and the two layers stand at half and
        // three quarters of its x. The first layer has four transforms, the last of them 24 right
        // of the second. Its x must also lie at least 8.8 inside the span from 6 left of the
        // second to 6 right of the last.
        Frames(300);
        float x = parallax.transform.position.x;
        Assert.True(x > 30);
        Assert.Equal(x * 0.5f, parallax.levels[0].transform.position.x, 2);
        Assert.Equal(x * 0.75f, parallax.levels[1].transform.position.x, 2);
        Transform[] tiles = parallax.levels[0].GetComponentsInChildren<Transform>();
        Assert.Equal(4, tiles.Length);
        Assert.Equal(tiles[1].position.x + 24, tiles[3].position.x, 2);
        Assert.InRange(x, tiles[1].position.x - 6 + 8.8f, tiles[3].position.x + 6 - 8.8f);
    }

    [Fact]
    public void Collectable_ShowsItsIcon_AndLogsThePickup()
    {
        Load();
        Collectable gem = Find<Collectable>();
        // The gem's own renderer shows its icon sprite, and touching it at x 31 logs the pickup.
        Assert.Same(gem.icon, gem.GetComponent<SpriteRenderer>().sprite);
        string log = Log(() =>
        {
            Place<PlayerController>(31, 1);
            Frames(1);
        });
        Assert.Contains("Player Picked up Collectable Gem", log);
    }

    [Fact]
    public void Ping_InvokesItsEventWhenAKeyGoesDown()
    {
        Load();
        int pings = 0;
        Find<Ping>().m_MyEvent.AddListener(() => pings++);
        // Holding J for three frames fires the event once, so the event reacts to the key going
        // down, not to the key being held.
        Frames(3, KeyCode.J);
        Assert.Equal(1, pings);
    }

    [Fact]
    public void CurveProbe_LogsTheCurveAtTime()
    {
        Load();
        // With Time set to 0.5, the next frame is expected to log a text containing 1.
        Find<AnimationCurves>().Time = 0.5f;
        Assert.Contains("1", Log(() => Frames(1)));
    }
}
