/*
 * Turns gameplay calls into player feedback: particle bursts, animator flags, a camera shake and a
 * briefly shown slash sprite. Flip and Sliding both write the animator's Right flag, so the later
 * call sets it. Slash only runs when it is started as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEffects : MonoBehaviour
{
    public Animator playeranim;

    /// <summary>
    /// Effects
    /// </summary>
    public SpriteRenderer SlashSprite;
    public ParticleSystem StopParticle, SlashParticle, JumpParticle, HurtParticle;
    public float speedThreshhold = 8;
    public void PlayerStopped(float Velocity)
    {
        // Speeds under the threshold in either direction, such as 5 or -5 with the default of 8,
        // show no particles.
        if(Mathf.Abs(Velocity) >= speedThreshhold)
        {
            // Negating the velocity sends the particles against the motion, so a velocity of 10
            // gives a start speed of -10.
            StopParticle.startSpeed = -Velocity;
            StopParticle.Play();
        }
    }

    public void Flip(bool Right)
    {
        playeranim.SetBool("Right", Right);
    }

    public IEnumerator Slash(float SlashTime, Vector2 dir)
    {
        SlashParticle.Play();

        // The vertical part is checked first, so a dir of (1,1) gets the upward rotation, and a
        // zero dir keeps the last rotation and flip.
        if (dir.y > 0)
        {
            SlashSprite.flipX = true;
            SlashSprite.transform.localEulerAngles = new Vector3(0, 0, -90);
        }
        else if (dir.y < 0)
        {
            SlashSprite.flipX = true;
            SlashSprite.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else if (dir.x < 0)
        {
            SlashSprite.flipX = false;
            SlashSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (dir.x > 0)
        {
            SlashSprite.flipX = false;
            SlashSprite.transform.localEulerAngles = new Vector3(0, 0, 180);
        }


        SlashSprite.enabled = true;
        // This waits in real time, so the sprite hides after SlashTime even when Time.timeScale
        // changes.
        yield return new WaitForSecondsRealtime(SlashTime);
        SlashSprite.enabled = false;
    }

    public void Sliding(bool right)
    {
        playeranim.SetBool("Sliding", true);
        playeranim.SetBool("Right", right);
    }

    public void StopSliding()
    {
        playeranim.SetBool("Sliding", false);
    }

    public void Hurt()
    {
        HurtParticle.Play();
        Camera.main.GetComponentInParent<CameraFollow>().StartShake(.2f, 1);
    }

    public void Jump()
    {
        JumpParticle.Play();
    }
}
