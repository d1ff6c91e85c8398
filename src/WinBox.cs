/*
 * Calls the game manager's Win when any collider tagged Player enters this object's trigger.
 */
using UnityEngine;

public class WinBox : MonoBehaviour
{
    G_Manager GM;
    void Start()
    {
        GM = FindObjectOfType<G_Manager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            GM.Win();
        }
    }
}
