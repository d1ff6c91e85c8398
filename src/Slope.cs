/*
 * Turns the player's forced sliding on when the player's collider starts touching this object and
 * off when it stops, but only if this object has ForceSlide set; PlayerController then keeps
 * restarting the crouch-slide while that flag holds.
 */
using UnityEngine;

public class Slope : MonoBehaviour
{
    public bool ForceSlide = false;
    EdgeCollider2D slideedge;
    PlayerController Player;
    // Start is called before the first frame update
    void Start()
    {
        slideedge = GetComponent<EdgeCollider2D>();
        Player = FindObjectOfType<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider == Player.GetComponent<Collider2D>() && ForceSlide)
        {
            Player.ForceSlide = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider == Player.GetComponent<Collider2D>() && ForceSlide)
        {
            Player.ForceSlide = false;
        }
    }
}
