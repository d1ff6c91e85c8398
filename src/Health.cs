using UnityEngine;

/// <summary>
/// Damage receiver with a per-hit cooldown; PlayerCombat calls TakeDamage on objects tagged Enemy.
/// </summary>
public class Health : MonoBehaviour
{
    //if health is not relevant to the game and should be instantly kille off gobjects on take dmg
    public bool instadeath = false;

    private float timer = 0;
    public float MaxHealth = 5;
    public float currenthealth;
    public float dmgcooldown = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        // Starts full; MaxHealth changes made after Start only clamp, never refill.
        currenthealth = MaxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        // Clamps every frame, so healing above MaxHealth lasts at most one frame.
        if(currenthealth > MaxHealth)
        {
            currenthealth = MaxHealth;
        }
    }

    public virtual void TakeDamage(float Damage)
    {
        // timer holds the earliest time the next hit counts; hits before it are ignored entirely.
        if (timer <= Time.time)
        {
            if (instadeath)
            {
                Die();
            }
            else
            {
                // The death check runs before subtracting: at 1 or less, or with damage at least the
                // health left, the hit kills without reducing, so with 5 health and 1 damage it
                // takes four hits to reach 1 and a fifth to die.
                if (currenthealth <= 1 || currenthealth <= Damage)
                {
                    Die();
                    return;
                }

                currenthealth = currenthealth - Damage;

                // Only a surviving hit starts the cooldown; instadeath and the killing hit skip
                // it.
                timer = Time.time + dmgcooldown;
                // Requires an EnemyEffects below this object, so every damageable object needs
                // one.
                GetComponentInChildren<EnemyEffects>().Hurt();
            }

        }
    }

    public virtual void Die()
    {
        Debug.Log(gameObject.name + "has died");
        Destroy(this.gameObject);
        
    }
    
}
