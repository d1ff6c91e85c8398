/*
 * Builds the scene through three helpers: Make places a named object under an optional parent, Box
 * adds a sized collider and Look adds a sized sprite renderer. Program runs Build at start and
 * registers it for build index 0, so loading that scene runs it again. Status finds the built
 * objects by type. The main camera looks up the PlayerController, so BuildPlayer must run before
 * BuildCameras.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Does the engine's part of loading the level: makes the objects and components and sets their
/// fields as the inspector would. From left to right: the player, a training target, a slope, a
/// collectable, a layer-8 marker, the enemy's platform ending in a ledge, and the win box below it.
/// </summary>
public static class Level
{
    public const int GroundLayer = 6, TurnLayer = 8;

    public static void Build()
    {
        new GameObject("Game manager").AddComponent<G_Manager>();
        // Ground spans x -5 to 50 with its top at y 0; the lower ground spans x 50 to 66 with its
        // top at -4, which leaves a 4-unit drop at x 50.
        Box(Make("Ground", new Vector3(22.5f, -0.5f, 0)), new Vector2(55, 1)).gameObject.layer = GroundLayer;
        Box(Make("Lower ground", new Vector3(58, -4.5f, 0)), new Vector2(16, 1)).gameObject.layer = GroundLayer;
        BuildPlayer();

        // The bottom of its box sits on the ground top at y 0; with no Rigidbody2D, the physics
        // step never moves it.
        GameObject target = Make("Target", new Vector3(18, 1, 0));
        target.tag = "Enemy";
        Box(target, new Vector2(1, 2));
        target.AddComponent<Animator>();
        target.AddComponent<Health>().MaxHealth = 2;
        Make("Target look", Vector3.zero, target).AddComponent<EnemyEffects>();

        GameObject slope = Make("Slope", new Vector3(24, 0, 0));
        slope.layer = GroundLayer;
        // The points are local, so the edge rises from (24, -1) to (28, 0); the physics here
        // treats it as the box x 24 to 28, y -1 to 0, which lies inside the ground.
        slope.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(0, -1), new Vector2(4, 0) };
        slope.AddComponent<Slope>().ForceSlide = true;

        GameObject collectable = Make("Gem", new Vector3(31, 1, 0));
        // Spanning y 0.5 to 1.5, it overlaps a player walking on the ground (box y 0 to 2), which
        // gives a trigger message rather than stopping the player.
        Box(collectable, new Vector2(1, 1), true);
        Look(collectable, Vector2.zero);
        collectable.AddComponent<Collectable>().icon = new Sprite { size = new Vector2(1, 1) };

        Box(Make("Turn marker", new Vector3(38, 1, 0)), new Vector2(0.5f, 2), true).gameObject.layer = TurnLayer;
        BuildEnemy();
        // Spans x 52 to 54 and y -4 to 1, past the drop, with its bottom on the lower ground.
        Box(Make("Win box", new Vector3(53, -1.5f, 0)), new Vector2(2, 5), true).gameObject.AddComponent<WinBox>();
        BuildCameras();

        Ping ping = new GameObject("Ping").AddComponent<Ping>();
        ping.m_MyEvent = new UnityEvent();
        ping.m_MyEvent.AddListener(() => Debug.Log("Ping: a key went down"));
        AnimationCurves probe = new GameObject("Curve probe").AddComponent<AnimationCurves>();
        probe.EXCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
        probe.Time = 0.25f;
    }

    static void BuildPlayer()
    {
        // The 1 by 2 box centred at y 1 rests on the ground top; the Rigidbody2D makes it fall and
        // collide.
        GameObject player = Make("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.AddComponent<Rigidbody2D>();
        Box(player, new Vector2(1, 2));

        GameObject look = Make("Player look", Vector3.zero, player);
        PlayerEffects effects = look.AddComponent<PlayerEffects>();
        effects.playeranim = look.AddComponent<Animator>();
        Look(look, new Vector2(1, 2));
        effects.SlashSprite = Look(Make("Slash", Vector3.zero, look), new Vector2(1, 1));
        effects.SlashSprite.enabled = false;
        // Four ParticleSystems sit on one object and GetComponent would return only the first, so
        // each goes straight into its field.
        effects.StopParticle = look.AddComponent<ParticleSystem>();
        effects.SlashParticle = look.AddComponent<ParticleSystem>();
        effects.JumpParticle = look.AddComponent<ParticleSystem>();
        effects.HurtParticle = look.AddComponent<ParticleSystem>();

        PlayerController controller = player.AddComponent<PlayerController>();
        // Evaluated linearly, as this build's AnimationCurve does, acceleration gives 40 at 0, 20
        // at 5 and 0 at 10; deceleration gives 10 at 0.5 and 25 at 5.5.
        controller.PlayerAcceleration = new AnimationCurve(new Keyframe(0, 40), new Keyframe(10, 0));
        controller.PlayerDecelleration = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 20), new Keyframe(10, 30));
        controller.slidestrength = new AnimationCurve(new Keyframe(0, 3));
        controller.slidefriction = new AnimationCurve(new Keyframe(0, 0.5f));
        controller.jumpPower = 7;
        // A mask, unlike the layer numbers: 1 << 6 = 64 selects only GroundLayer.
        controller.groundlayer = 1 << GroundLayer;

        PlayerCombat combat = player.AddComponent<PlayerCombat>();
        combat.AttackKey = KeyCode.J;
        combat.Attackpoint = Make("Attackpoint", Vector3.zero, player).transform;
        combat.MeleeSensitivity = 1.5f;
        combat.MeleeRecoil = 300;
        player.AddComponent<PlayerHealth>().MaxHealth = 3;
    }

    static void BuildEnemy()
    {
        // Its box, centred at y 0.5, sits on the ground top, with its centre 7 units before the
        // ledge at x 50.
        GameObject enemy = Make("Enemy", new Vector3(43, 0.5f, 0));
        enemy.tag = "Enemy";
        enemy.AddComponent<Rigidbody2D>();
        Box(enemy, new Vector2(1, 1));
        enemy.AddComponent<Animator>();
        GameObject look = Make("Enemy look", Vector3.zero, enemy);
        Look(look, new Vector2(1, 1));
        look.AddComponent<EnemyEffects>();

        Enemy_base patrol = enemy.AddComponent<Enemy_base>();
        patrol.speed = 3;
        patrol.WaitTime = 0.5f;
        patrol.SightRange = 4;
        patrol.ChargeSpeedCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 3));
        // The offsets are local and turn with the enemy. Unturned, the points are at (43.7, 0.2)
        // and (43.6, 0.7), just past its front edge at x 43.5; a 180-degree turn about y mirrors
        // them to x 42.3 and 42.4.
        patrol.groundDectection = Make("Ground detection", new Vector3(0.7f, -0.3f, 0), enemy).transform;
        patrol.Playerdetection = Make("Player detection", new Vector3(0.6f, 0.2f, 0), enemy).transform;
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        health.MaxHealth = 3;
        health.HitKnockback = 100;
    }

    static void BuildCameras()
    {
        GameObject main = Make("Main camera", new Vector3(0, 2, -10));
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        CameraFollow follow = main.AddComponent<CameraFollow>();
        follow.target = Object.FindObjectOfType<PlayerController>().transform;
        // The player's start (0, 1, 0) plus this offset is (0, 2, -10), where the main camera is
        // made.
        follow.offset = new Vector3(0, 1, -10);

        GameObject background = Make("Background camera", new Vector3(0, 0, -10));
        background.AddComponent<Camera>();
        Parallax parallax = background.AddComponent<Parallax>();
        parallax.scrollSpeed = 2;
        parallax.levels = new[] { Make("Hills", new Vector3(0, 2, 20)), Make("Clouds", new Vector3(0, 4, 40)) };
        Look(parallax.levels[0], new Vector2(12, 4));
        Look(parallax.levels[1], new Vector2(16, 3));
    }

    static GameObject Make(string name, Vector3 position, GameObject parent = null)
    {
        // The position is set after parenting, so it is local to the parent, or the world position
        // when there is no parent.
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        obj.transform.localPosition = position;
        return obj;
    }

    static BoxCollider2D Box(GameObject obj, Vector2 size, bool trigger = false)
    {
        BoxCollider2D box = obj.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static SpriteRenderer Look(GameObject obj, Vector2 size)
    {
        SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite { size = size };
        return renderer;
    }

    /// <summary>
    /// One line on the player, the enemy and the target, then the animators, the camera and the
    /// background.
    /// </summary>
    public static string Status(int frame)
    {
        // The player and the Parallax are assumed present; the enemy and the target are
        // null-checked, since either may have been destroyed.
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        PlayerEffects effects = player.GetComponentInChildren<PlayerEffects>();
        string line = $"frame {frame}: player {(Vector2)player.transform.position} v {body.velocity} grounded {player.IsGrounded()} health {player.GetComponent<PlayerHealth>().CurrentHealth} ForceSlide {player.ForceSlide}";
        Enemy_base enemy = Object.FindObjectOfType<Enemy_base>();
        // A 180-degree turn about y makes transform.right (-1, 0, 0), which prints as left.
        line += enemy == null ? " | enemy gone" : $" | enemy {(Vector2)enemy.transform.position} facing {(enemy.transform.right.x > 0 ? "right" : "left")} charging {enemy.charging} health {enemy.GetComponent<EnemyHealth>().currenthealth}"
            + $" walking {enemy.GetComponent<Animator>().GetBool("walking")} Hurt {enemy.GetComponent<Animator>().GetBool("Hurt")}";
        Health target = Object.FindObjectOfType<Health>();
        line += target == null ? " | target gone" : $" | target health {target.currenthealth}";
        line += $" | player anim Right {effects.playeranim.GetBool("Right")} Sliding {effects.playeranim.GetBool("Sliding")} slash {effects.SlashSprite.enabled} dust {effects.StopParticle.startSpeed:F1}";
        Parallax background = Object.FindObjectOfType<Parallax>();
        // Element 0 is the Hills object's own Transform, since its components come before its
        // children's; the tile range therefore runs from element 1 to the last and needs at least
        // one child under Hills.
        Transform[] hills = background.levels[0].GetComponentsInChildren<Transform>();
        return line + $" | camera {(Vector2)Camera.main.transform.position} | background x {background.transform.position.x:F2}, hills x {hills[0].position.x:F2}"
            + $" tiles {hills[1].position.x:F1} to {hills[hills.Length - 1].position.x:F1}, clouds x {background.levels[1].transform.position.x:F2}";
    }
}
