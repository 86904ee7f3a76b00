/*
 * Drives a full-screen black fade using Utage's ColorFade image effect on the first camera found
 * under this object, adding the effect if the camera lacks it. FadeOut and FadeIn start a timer
 * that animates the effect's strength, then wait the same number of seconds. A caller that yields
 * on them therefore resumes about when the fade ends. ResetFade turns the effect off and zeroes
 * its alpha at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utage;

public class FadeScreen : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    public IEnumerator FadeOut(float time)
    {
        OnStartEffect(this.gameObject, time, Color.black, false);
        yield return new WaitForSeconds(time);
    }

    public IEnumerator FadeIn(float time)
    {
        OnStartEffect(this.gameObject, time, Color.black, true);
        yield return new WaitForSeconds(time);
    }

    public void ResetFade()
    {
        ResetFade(this.gameObject);
    }

    public void ResetFade(GameObject target)
    {
        // Passing true includes inactive children, so a camera on a disabled child is still found.
        Camera camera = target.GetComponentInChildren<Camera>(true);
        ImageEffectBase imageEffect;
        bool alreadyEnabled;
        ImageEffectUtil.TryGetComonentCreateIfMissing(ImageEffectType.ColorFade.ToString(), out imageEffect, out alreadyEnabled, camera.gameObject);
        ColorFade fade = imageEffect as ColorFade;
        imageEffect.enabled = false;
        // FadeIn reads its starting strength from this alpha, so after a reset a fade-in animates
        // from 0 to 0.
        fade.color.a = 0;
    }


    private void OnStartEffect(GameObject target, float time, Color color, bool inverse)
    {
        float start;
        float end;
        ImageEffectBase imageEffect;
        Camera camera = target.GetComponentInChildren<Camera>(true);
        bool alreadyEnabled;

        ImageEffectUtil.TryGetComonentCreateIfMissing(ImageEffectType.ColorFade.ToString(), out imageEffect, out alreadyEnabled, camera.gameObject);
        ColorFade fade = imageEffect as ColorFade;
        // Fading in runs from the current color alpha down to 0. Fading out runs up to the target
        // alpha, which is 1 for Color.black, starting from the current Strength if the effect was
        // already enabled and from 0 otherwise.
        if (inverse)
        {
            start = fade.color.a;
            end = 0;
        }
        else
        {
            start = alreadyEnabled ? fade.Strength : 0;
            end = color.a;
        }

        imageEffect.enabled = true;
        // The color is assigned only after start has been read, so start reflects the previous
        // fade rather than this one.
        fade.color = color;

        //エフェクトの処理を行うタイマー制御
        Timer timer = camera.gameObject.AddComponent<Timer>();
        timer.AutoDestroy = true;
        // Each call adds its own Timer, which destroys itself when done. Every tick writes a
        // Strength interpolated between start and end. On completion a fade-in disables the
        // effect, while a fade-out leaves the screen black.
        timer.StartTimer(time,
            (x) =>
            {
                fade.Strength = x.GetCurve(start, end);
            },
            (x) =>
            {
                if (inverse)
                {
                    imageEffect.enabled = false;
                }
            },
            0
        );
    }
}
