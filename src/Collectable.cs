/*
 * Shows the assigned icon on the object's SpriteRenderer at start and logs a pickup when a
 * collider tagged Player enters its trigger; the object is neither removed nor stored.
 */
using UnityEngine;

public class Collectable : MonoBehaviour
{
    public string Name = "Example collectable";
    public string Description = "Example desc";
    public Sprite icon;

    private SpriteRenderer SR;
    // Start is called before the first frame update
    void Start()
    {
        SR = GetComponent<SpriteRenderer>();
        SR.sprite = icon;
    }

    public void Pickup()
    {
        Debug.Log("Player Picked up Collectable " + gameObject.name);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Pickup();
        }
    }
}
