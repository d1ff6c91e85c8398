/*
 * Drives the level's scripts into edge cases: braking factors, the jump queue, the
 * once-per-airtime recoil, the layers that turn the enemy, the charge timer, and damage cooldown
 * and death thresholds. The Braking and TurnsAt helpers each load a fresh level and return one
 * number or answer. Several cases can then be compared within one test.
 */
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// The rules and branches that the level's scripts rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// How much one physics step takes off a run of 9 to the right, with these keys held.
    /// </summary>
    static float Braking(float height, params KeyCode[] keys)
    {
        // The first frame lets the held keys and the ground or air state take effect. The velocity
        // is then set to 9, so the loss in the next frame is measured from a known speed.
        Load();
        Place<PlayerController>(0, height);
        Frames(1, keys);
        Body<PlayerController>().velocity = new Vector2(9, 0);
        Frames(1, keys);
        return 9 - Body<PlayerController>().velocity.x;
    }

    [Fact]
    public void Braking_IsHarderAgainstTheMotion_OnTheGroundAndInTheAir()
    {
        // One step of the example's PlayerDecelleration curve at speed v.
        static float Decel(float v) => (20 + 10 * (v - 1) / 9) * Time.deltaTime;
        // For example, Decel(9) is (20 + 10 × 8 / 9) × deltaTime, about 28.89 × deltaTime. With A
        // held on the ground, a fixed 0.08 comes off first, then 1.5 times the curve at 8.92. In
        // the air at height 5, the loss is 2.5 times the curve at 9.
        Assert.Equal(Decel(9), Braking(1), 3);
        Assert.Equal(0.08f + Decel(9 - 0.08f) * 1.5f, Braking(1, KeyCode.A), 3);
        Assert.Equal(Decel(9) * 2.5f, Braking(5, KeyCode.A), 3);
    }

    [Fact]
    public void JumpQueue_OnlyWhileFalling_FiresOnLanding()
    {
        Load();
        PlayerController player = Find<PlayerController>();
        // Space ten frames after a jump, while still rising, is not queued. Thirty frames later,
        // while falling, it is. Within 40 frames the landing fires the jump and clears the flag.
        Frames(1, KeyCode.Space);
        Frames(10);
        Frames(1, KeyCode.Space);
        Assert.False(player.JumpQueued);
        Frames(30);
        Frames(1, KeyCode.Space);
        Assert.True(player.JumpQueued);
        Frames(40);
        Assert.False(player.JumpQueued);
        Assert.True(Body<PlayerController>().velocity.y > 0);
    }

    [Fact]
    public void AirRecoil_OncePerAirtime_RearmedOnLanding()
    {
        Load();
        PlayerCombat combat = Find<PlayerCombat>();
        Rigidbody2D body = Body<PlayerController>();
        Place<PlayerController>(16.9f, 1);
        // Five frames into a jump, S with J sets the upward velocity to 300 × deltaTime and marks
        // the recoil as used.
        Frames(1, KeyCode.Space);
        Frames(5);
        Frames(1, KeyCode.S, KeyCode.J);
        Assert.Equal(300 * Time.deltaTime, body.velocity.y, 3);
        Assert.True(combat.recoiled);

        // A second down-slash six frames later gives no boost, so the rise keeps slowing. The
        // hundred frames afterwards allow the landing that clears recoiled.
        Frames(6);
        float rising = body.velocity.y;
        Frames(1, KeyCode.S, KeyCode.J);
        Assert.True(body.velocity.y < rising);
        Frames(100);
        Assert.False(combat.recoiled);
    }

    /// <summary>
    /// Whether the enemy, walking right from its start, faces left after meeting a box of this
    /// layer in front of it.
    /// </summary>
    static bool TurnsAt(int layer, bool trigger, float height)
    {
        Load();
        // A 0.5 × 0.2 box is set at x 45 on the given layer, and 40 frames give the walking enemy
        // time to meet it.
        Obstacle(layer, 45, height, new Vector2(0.5f, 0.2f)).isTrigger = trigger;
        Frames(40);
        return Find<Enemy_base>().transform.right.x < 0;
    }

    [Fact]
    public void EnemyTurns_AtALayer8WallOrTrigger_NotAtOtherLayers()
    {
        // A box on TurnLayer turns the enemy, whether it is solid at height 0.2 or a trigger at
        // 0.9. The same boxes on layer 0 do not.
        Assert.True(TurnsAt(Level.TurnLayer, false, 0.2f));
        Assert.True(TurnsAt(Level.TurnLayer, true, 0.9f));
        Assert.False(TurnsAt(0, false, 0.2f));
        Assert.False(TurnsAt(0, true, 0.9f));
    }

    [Fact]
    public void Charge_EndsAtChargeTime_AndStands()
    {
        Load();
        Enemy_base enemy = Find<Enemy_base>();
        enemy.speed = 1;
        // With speed 1 and the player at x 48, the charge still runs after 48 frames. Within 4
        // more it has ended and the enemy stands still.
        Place<PlayerController>(48, 1);
        Frames(48);
        Assert.True(enemy.charging);
        Assert.True(enemy.canmove);
        Frames(4);
        Assert.False(enemy.charging);
        Assert.False(enemy.canmove);

        // Still in sight after the cooldown, it charges again.
        Frames(60);
        Assert.True(enemy.charging);
        Assert.True(enemy.canmove);
    }

    [Fact]
    public void DamageRules_CooldownDeathAtOneOrLessAndInstadeath()
    {
        Load();
        Health target = Find<Health>();
        EnemyHealth enemy = Find<EnemyHealth>();
        PlayerHealth player = Find<PlayerHealth>();
        void Hit()
        {
            target.TakeDamage(1);
            enemy.TakeDamage(1, Vector2.right);
            player.TakeDamage(1, Vector2.right);
        }
        void AssertHealth(float health)
        {
            Assert.Equal(health, target.currenthealth);
            Assert.Equal(health, enemy.currenthealth);
            Assert.Equal(health, player.CurrentHealth);
        }

        // Of two hits in the same moment only the first counts, so 3 falls to 2, and 26 frames
        // pass the cooldown before each later hit. A hit at 1 does not lower the value but kills.
        // Two frames later all three deaths are logged.
        target.MaxHealth = target.currenthealth = 3;
        Hit();
        Hit();
        AssertHealth(2);
        Frames(26);
        Hit();
        AssertHealth(1);
        Frames(26);
        string log = Log(() =>
        {
            Hit();
            AssertHealth(1);
            Frames(2);
        });
        Assert.Contains("Targethas died", log);
        Assert.Contains("Enemyhas died", log);
        Assert.Contains("Lost", log);

        // A hit as large as the health left kills.
        log = Log(() =>
        {
            Find<EnemyHealth>().TakeDamage(3, Vector2.right);
            Find<PlayerHealth>().TakeDamage(3, Vector2.right);
            Frames(2);
        });
        Assert.Contains("Enemyhas died", log);
        Assert.Contains("Lost", log);

        // The reloads made new objects, so they are found again before instadeath is set. With it,
        // a single hit of 1 kills all three.
        target = Find<Health>();
        enemy = Find<EnemyHealth>();
        player = Find<PlayerHealth>();
        target.instadeath = enemy.instadeath = player.instadeath = true;
        log = Log(() =>
        {
            Hit();
            Frames(1);
        });
        Assert.Contains("Targethas died", log);
        Assert.Contains("Enemyhas died", log);
        Assert.Contains("Lost", log);
    }
}
