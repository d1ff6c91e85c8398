using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Patrols back and forth, turning at ledges and walls, and charges when the forward ray hits the
/// player's rigidbody.
/// </summary>
public class Enemy_base : MonoBehaviour
{
    public float speed;
    /// <summary>
    /// true means facing and moving right; Flip toggles it along with the rotation.
    /// </summary>
    private bool facingRight = true;
    public bool canmove = true;
    public float ChargeTime = 1;
    public float ChargeCooldowntime = 1;
    public float WaitTime = 0;
    public float SightRange = 1;
    public int Dmg = 1;
    public AnimationCurve ChargeSpeedCurve;
    float chargespeed;
    public bool spottedplayer;
    public Transform groundDectection;
    public Transform Playerdetection;
    EnemyEffects en_effects;

    Vector2 LastKnownPlayerPos;
    Rigidbody2D rb;
    Vector2 Dir;
    float chargeTimer = 0;
    public bool charging = false;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        en_effects = GetComponentInChildren<EnemyEffects>();
    }

    // Update is called once per frame
    void Update()
    {
        // charging keeps the charge going after the player leaves sight until StopCharging clears
        // it.
        if(spottedplayer || charging)
        {
            //if player is inrange begin charging after telegraphing for x time, move towards player with incrementing speed
            GetComponentInChildren<SpriteRenderer>().color = Color.red;
            Charge();
        }
        else
        {
            //patrol
            Patrol();
            GetComponentInChildren<SpriteRenderer>().color = Color.white;
        }
        // Walk animation follows canmove, so pauses from Flip, StopCharging or knockback show as
        // standing.
        en_effects.walking = canmove;

        // Runs after movement, so a sighting takes effect on the next frame.
        LookForPlayer();
    }

    void Patrol()
    {
        //reset charge values
        chargeTimer = 0;

        //move forward

        if (canmove)
        {
            if (facingRight)
            {
                rb.velocity = new Vector2(1 * speed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(-1 * speed, rb.velocity.y);
            }
        }
        else //if it can't move then stop moving
        {
            rb.velocity = new Vector2(0, rb.velocity.y);
        }

        //check for whether the platform is unsafe to move to, i.e. there's no floor, or a wall
        if (!IsGroundedRay())
        {
            //flip the side it's moving and wait x amount inbetween
           StartCoroutine(Flip());
        }

        //check if theres a wall and move opposite way afterwards
        if (WallDetectionRay())
        {
            // Layer 8 is the only layer treated as a wall; other hits in front are ignored.
            if(WallDetectionRay().collider.gameObject.layer == 8)
            {
                StartCoroutine(Flip());
            }
        }
    }

    /// <summary>
    /// Ray from groundDectection straight down, 2 units long; a miss means no floor ahead.
    /// </summary>
    RaycastHit2D IsGroundedRay()
    {
        RaycastHit2D ray = Physics2D.Raycast(groundDectection.position, Vector2.down, 2f);
        Debug.DrawRay(groundDectection.position, Vector2.down * 2);
        return ray;
    }

    RaycastHit2D WallDetectionRay()
    {
        // Uses transform.right, which follows the Y rotation set in Flip, so it points the way the
        // enemy faces.
        RaycastHit2D ray = Physics2D.Raycast(groundDectection.position, transform.right, 1f);
        Debug.DrawRay(groundDectection.position, Vector2.down * 2);
        return ray;
    }

    void LookForPlayer()
    {
        // Sight direction comes from facingRight, not from rotation, and must stay in step with Flip.
        if (facingRight)
        {
            Dir = Vector2.right;
        }
        else
        {
            Dir = -Vector2.right;
        }
        RaycastHit2D ray = Physics2D.Raycast(Playerdetection.position, Dir, SightRange);
        Debug.DrawRay(Playerdetection.position, Dir * SightRange);

        //if the ray hit something
        if (ray)
        {
            // Only a rigidbody tagged Player counts; anything else hit first blocks sight.
            if (ray.rigidbody != null && ray.rigidbody.tag == "Player")
            {
                spottedplayer = true;
                LastKnownPlayerPos = ray.point;
            }
            else
            {
                spottedplayer = false;
            }
        }
        else
        {
            // A ray that hits nothing loses sight of the player too.
            spottedplayer = false;
        }
    }

    void Charge()
    {
        charging = true;
        // The charge clock drives both the time limit and the speed curve, and runs only while the
        // enemy can move.
        if (canmove)
            chargeTimer = chargeTimer + Time.deltaTime;

        // Running off an edge also ends a charge; since charging is cleared only inside
        // StopCharging, this can start several StopCharging coroutines.
        if(chargeTimer > ChargeTime || !IsGroundedRay())
        {
            StartCoroutine("StopCharging", false);
            
        }

        // Curve value multiplies speed: a curve value of 3 at 0.5 s with speed 2 gives 6 units per
        // second.
        chargespeed = ChargeSpeedCurve.Evaluate(chargeTimer);

        if (canmove)
        {
            if (facingRight)
            {
                rb.velocity = new Vector2(1 * chargespeed * speed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(-1 * chargespeed * speed, rb.velocity.y);
            }
        }
    }

    /// <summary>
    /// skipcooldown true leaves canmove false for the caller to restore; false restores it after
    /// ChargeCooldowntime.
    /// </summary>
    private IEnumerator StopCharging(bool skipcooldown)
    {
        // Restarts the charge clock, so a player still in sight is charged again after the
        // cooldown instead of stopping the charge every frame.
        chargeTimer = 0;
        canmove = false;
        charging = false;

        if (!skipcooldown)
        {
            yield return new WaitForSeconds(ChargeCooldowntime);

            canmove = true;
        }
    }

    public IEnumerator Flip()
    {
        // Movement is blocked for WaitTime after turning.
        canmove = false;

        if (facingRight)
        {
            // Turns by rotating 180 degrees about Y rather than scaling, which also mirrors
            // transform.right for the wall ray.
            transform.eulerAngles = new Vector3(0, -180, 0);
            facingRight = false;
        }
        else
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
            facingRight = true;
        }
        yield return new WaitForSeconds(WaitTime);
        canmove = true;
    }
    
    /// <summary>
    /// Trigger contact with layer 8 turns the enemy, in addition to the wall ray.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 8)
        {
            StartCoroutine(Flip());
        }
    }



}
