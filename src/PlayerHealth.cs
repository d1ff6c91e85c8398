using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public int MaxHealth = 100;
    public bool instadeath;
    public float DamageRecoil = 2f, dmgcooldown = 0.5f;
    float timer;
    public int CurrentHealth;
    PlayerEffects effects;
    private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        CurrentHealth = MaxHealth;
        effects = GetComponentInChildren<PlayerEffects>();
    }

    public void TakeDamage(int amt, Vector2 Dir)
    {
        // Hits are ignored until the cooldown set by the last non-fatal hit has passed.
        if (timer <= Time.time)
        {
            // Dir points from the player to the enemy, so it is negated to push the player away.
            rb.AddForce(-Dir * DamageRecoil, ForceMode2D.Impulse);
            // Health 1 or below dies on the next hit regardless of damage, and so does a hit at
            // least as large as the health left.
            if (instadeath || CurrentHealth <= 1 || CurrentHealth <= amt)
                Die();
            else
            {
                CurrentHealth -= amt;
                timer = Time.time + dmgcooldown;
            }
            effects.Hurt();
        }
    }

    public void Die()
    {
        FindObjectOfType<G_Manager>().Lose();
    }
    


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision != null && collision.gameObject.GetComponent<Enemy_base>() != null)
        {
            TakeDamage(collision.gameObject.GetComponent<Enemy_base>().Dmg, (collision.transform.position - transform.position).normalized);
        }
    }

}
