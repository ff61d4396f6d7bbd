/*
 * Spins a particle storm by a fixed 0.2 degrees per frame and shrinks or regrows it around camera
 * zooms. FadeOut waits a second, then scales from the starting size to 0.1 over 11 frames. FadeIn
 * turns emission on and scales back without waiting. Start must run first, because it records the
 * scale that both fades use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csShardStorm : MonoBehaviour
{
    float rotSpeed;

    public bool rotClock;

    ParticleSystem ps;
    Vector3 startPos;
    Vector3 offscreenPos;

    Vector3 startScale;
    Vector3 finishScale;
    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        offscreenPos = startPos + new Vector3(0,20,0);

        startScale = transform.localScale;
        finishScale = new Vector3(0.1f, 0.1f, 0.1f);

        // rotClock picks the spin direction, so the two storms can turn opposite ways.
        rotSpeed = rotClock ? 0.2f : -0.2f;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward, rotSpeed);
    }

    public void FadeIn()
    {
        ps = GetComponent<ParticleSystem>();
        ps.enableEmission = true;
        
        StartCoroutine(CoFade(true));
    }

    public void FadeOut()
    {
        ps = GetComponent<ParticleSystem>();

        StartCoroutine(CoFade(false));
    }

    IEnumerator CoFade(bool starting)
    {
        if (!starting) yield return new WaitForSeconds(1);

        float duration = 10;

        for (int i = 0; i <= duration; i++)
        {
            float f = i / duration;
            transform.localScale = Vector3.Lerp(startScale, finishScale, starting ? 1f - f : f);
            yield return 0;
        }
    }
}
