/*
 * Pulls the camera toward the target plus offset every physics step and can jitter it around that
 * point for a set time; FixedUpdate and the Shake coroutine both write the position, and the shake
 * ends by restoring where the camera stood when it began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    private Camera maincam;
    public float smoothSpeed = 0.75f;
    // Start is called before the first frame update
    void Start()
    {
        maincam = Camera.main;

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        
        Vector3 transPos = target.position + offset;
        // smoothSpeed 0.75 closes three quarters of the gap per step, so a camera 8 units away is
        // 2 away after one step, then 0.5.
        Vector3 smoothpos = Vector3.Lerp(transform.position, transPos, smoothSpeed);

        transform.position = smoothpos;
    }

    public void StartShake(float dur, float mag)
    {
        StartCoroutine(Shake(dur, mag));
    }

    public IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 orignalPosition = transform.position;

        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            transform.position = new Vector3(x, y, -10) + target.position + offset;

            elapsed += Time.deltaTime;

            yield return 0;
        }

        transform.position = orignalPosition;
    }
}
