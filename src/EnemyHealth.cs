using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Damage receiver for enemies that also knocks them back and pauses their movement through
/// Enemy_base.
/// </summary>
public class EnemyHealth : MonoBehaviour
{
    //if health is not relevant to the game and should be instantly kille off gobjects on take dmg
    public bool instadeath = false;

    private float timer = 0;
    public float MaxHealth = 5;
    public float currenthealth;
    public float dmgcooldown = 0.2f;
    public float HitPauseTime = 1;
    public float HitKnockback = 5;
    EnemyEffects en_effects;
    Enemy_base EB;
    Rigidbody2D rb;
    float olddrag;
    // Start is called before the first frame update
    void Start()
    {
        currenthealth = MaxHealth;

        // en_effects, EB and rb are fetched once here, so this object needs Enemy_base and
        // Rigidbody2D and a child with EnemyEffects.
        en_effects = GetComponentInChildren<EnemyEffects>();
        EB = GetComponent<Enemy_base>();
        rb = GetComponent<Rigidbody2D>();
        olddrag = rb.drag;
    }

    // Update is called once per frame
    void Update()
    {
        //dont heal over max health
        if(currenthealth > MaxHealth)
        {
            currenthealth = MaxHealth;
        }
    }

    public virtual void TakeDamage(float Damage, Vector2 Dir)
    {


        if (timer <= Time.time)
        {
            if (instadeath)
            {
                Die();
            }
            else
            {
                // Checked before subtracting, so the hit that brings health to 1 still leaves the
                // enemy alive until the next one; a hit at least as large as the health left kills.
                if(currenthealth <= 1 || currenthealth <= Damage)
                {
                    Die();
                    return;
                }
                currenthealth = currenthealth - Damage;


                timer = Time.time + dmgcooldown;
                // Started by name, so renaming Hurt breaks this without a compile error.
                StartCoroutine("Hurt",Dir);
                en_effects.Hurt();
            }
            
        }
    }

    /// <summary>
    /// Dir is negated, so the enemy is pushed away from the attack along the opposite of the given
    /// direction.
    /// </summary>
    public IEnumerator Hurt(Vector2 dir)
    {
        EB.canmove = false;
        EB.charging = false;
        // Zeroing velocity first makes knockback depend only on HitKnockback rather than on the
        // charge speed.
        rb.velocity = Vector2.zero;

        // skipcooldown true leaves canmove false inside StopCharging; this coroutine restores it
        // after HitPauseTime.
        EB.StartCoroutine("StopCharging", true);

        // Drag 2 bleeds off the knockback; the drag the enemy started with is restored afterwards.
        rb.drag = 2;
        rb.AddForce(-dir * HitKnockback);

        Debug.Log("Test");

        yield return new WaitForSeconds(HitPauseTime);

        EB.canmove = true;
        rb.drag = olddrag;
        
        yield break;
    }

    public virtual void Die()
    {
        Debug.Log(gameObject.name + "has died");
        Destroy(gameObject);
    }
}
