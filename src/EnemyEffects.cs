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
    /// Sets and then clears the trigger in the same call, so it only fires if the animator consumes
    /// it before this frame's reset takes effect.
    /// </summary>
    public void Hurt()
    {
        anim.SetTrigger("Hurt");
        anim.ResetTrigger("Hurt");
        
    }
}
