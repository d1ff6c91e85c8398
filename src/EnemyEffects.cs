using UnityEngine;

public class EnemyEffects : MonoBehaviour
{
    public bool walking;
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        // Looks upward for the Animator, so this object must sit under the one that owns it.
        anim = GetComponentInParent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Pushed every frame, so the animator always mirrors whatever the owner last wrote into
        // walking.
        anim.SetBool("walking", walking);
    }


    /// <summary>
    /// Sets the trigger; the animator clears it when it plays the hurt state.
    /// </summary>
    public void Hurt()
    {
        anim.SetTrigger("Hurt");
        
    }
}
