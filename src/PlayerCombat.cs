using UnityEngine;

/// <summary>
/// Directional melee from WASD with air recoil; damages objects tagged Enemy through EnemyHealth or
/// Health.
/// </summary>
public class PlayerCombat : MonoBehaviour
{
    public float MeleeRange = 1;
    public float MeleeSensitivity = 10;
    public float MeleeRecoil = 10;
    public float MeleeDMG = 1;
    public float AttackTime = 0.1f;
    public KeyCode AttackKey;
    public Transform Attackpoint;
    public LayerMask Enemy_layer;
    float Timestamp;
    Vector2 Dir;
    Rigidbody2D _Rb;
    public bool recoiled = false;
    
    PlayerController PC;
    PlayerEffects effects;
    // Start is called before the first frame update
    void Start()
    {
        _Rb = GetComponent<Rigidbody2D>();
        PC = GetComponent<PlayerController>();
        effects = GetComponentInChildren<PlayerEffects>();
        // Runs before Dir is set, so this writes the default zero vector; getinput sets the real
        // position each frame.
        Attackpoint.localPosition = Dir; 
        // Horizontal signs are inverted from the keys: D gives -x and A gives +x, and the default
        // faces -x.
        Dir = new Vector2(-MeleeRange, 0);
    }

    // Update is called once per frame
    void Update()
    {
        getinput();
        
    }

    //gets input for ctrl + arrowkeys is not a problem key combo
    void getinput()
    {
        if (Input.GetKey(KeyCode.W))
        {
            Dir = new Vector2 (0, MeleeRange);
        }
        else if (Input.GetKey(KeyCode.D))
        {
            Dir = new Vector2(-MeleeRange, 0);
        }
        else if (Input.GetKey(KeyCode.A))
        {
            Dir = new Vector2(MeleeRange, 0);
        }
        else if (Input.GetKey(KeyCode.S) && !PC.IsGrounded())
        {
            Dir = new Vector2(0, -MeleeRange);
        }
        if (!PC.IsGrounded())
        {
            // Airborne diagonals override the single-key choice: down diagonals aim down and up
            // diagonals aim up.
            if(Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.S))
            {
                Dir = new Vector2(0, -MeleeRange);
            }
            if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.W))
            {
                Dir = new Vector2(0, MeleeRange);
            }
        }
        
        Attackpoint.localPosition = Dir;
        

        if (Input.GetKeyDown(AttackKey))
        {
            Attack();
        }

        // Recoil is spent once per airtime; landing rearms it and gives back air control.
        if (recoiled && PC.IsGrounded())
        {
            recoiled = false;
            PC.aircontrol = true;
        }
    }

    void Attack()
    {
        
        // Timestamp spaces attacks by AttackTime; presses before it do nothing, with no queue.
        if (Timestamp <= Time.time)
        {
            //create melee point in player face and detect objects in area
            Collider2D[] hits = Physics2D.OverlapCircleAll(new Vector2(transform.position.x + (Attackpoint.position.x - transform.position.x) / 2, transform.position.y + (Attackpoint.position.y - transform.position.y) / 2), MeleeSensitivity);

            //begin slash effect with dir
            StartCoroutine(effects.Slash(AttackTime, Dir));
            //for all objects hit
            foreach (Collider2D col in hits)
            {
                //if the collider hit isnt the object that created the attack
                if (col.gameObject != gameObject)
                {
                    //recoil if not grounded and havent recoiled recently
                    if (!PC.IsGrounded() && !recoiled)
                    {

                        //clears vertical velocity when attacking down
                        if (Dir.y == -MeleeRange)
                        {
                            _Rb.velocity = new Vector2(_Rb.velocity.x, 0);
                        }

                        //add force opposite of the direction, without xmomentum
                        _Rb.AddForce(new Vector2(Dir.x + -_Rb.velocity.x, -Dir.y) * MeleeRecoil);
                        
                        // Recoil happens at most once per airtime, however many colliders are hit.
                        recoiled = true;
                        PC.aircontrol = false;
                    }
                    //if its an enemy
                    if (col.gameObject.tag == "Enemy")
                    {
                        Debug.Log("Hit " + col.name);
                        // Every Enemy-tagged collider needs an EnemyHealth or a Health component;
                        // EnemyHealth is given the direction toward the player, which it negates.
                        if (col.GetComponent<EnemyHealth>() != null)
                            col.GetComponent<EnemyHealth>().TakeDamage(MeleeDMG, (transform.position - col.transform.position).normalized);
                        else
                            col.GetComponent<Health>().TakeDamage(MeleeDMG);
                    }
                }
            }
            Timestamp = Time.time + AttackTime;
        }
    }

    private void OnDrawGizmosSelected()
    {
        // The gizmo uses Attackpoint's y, not the halfway y used by Attack, so vertical aims are
        // drawn off from the real hit circle.
        Gizmos.DrawWireSphere(new Vector2(transform.position.x + (Attackpoint.position.x - transform.position.x) / 2, Attackpoint.position.y), MeleeSensitivity);
    }

}
