/*
 * Gives the chopper a short protective bubble. Show cancels any running timers, turns off the
 * chopper's colliders and turns on the shield collider and sprite, then shrinks the radius from
 * 0.7 to 0.5 a few frames later. StartCountdown runs a 2-second timer: the animation plays during
 * the last 0.667 s, and at the end the chopper's colliders return and the shield hides. While
 * counting, Update copies the public currentColor to the sprite every frame.
 */
using UnityEngine;

using System.Collections;
public class ChopperShield : MonoBehaviour
{
    public Chopper chopper;
    public CircleCollider2D thisCollider;
    public PackedSprite shieldSprite;

    private float size = .8f;

    private bool isCounting;
    private bool isEnabled;

    private Color shieldColor = new Color(0, .5f, 1, 1);

    public bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
    }

    private void Awake()
    {
        currentColor = shieldColor;
        ChangeShieldState(false);
        transform.localScale = new Vector3(size, size, size);
        shieldSprite.SetColor(shieldColor);
    }

    public void Show()
    {
        StopAllCoroutines();
        chopper.DeactivateColliders();
        isCounting = false;
        isEnabled = true;
        currentColor = shieldColor;
        shieldSprite.SetColor(currentColor);
        ChangeShieldState(true);
        StartCoroutine(DecreaseColliderSize());
    }

    private IEnumerator DecreaseColliderSize()
    {
        // Waits one physics step and two frames, so the larger 0.7 radius stays active at least
        // that long.
        yield return new WaitForFixedUpdate();
        yield return null;
        yield return null;
        thisCollider.radius = .5f;
    }

    public void StartCountdown()
    {
        isCounting = true;
        StartCoroutine(ShieldProtection());
    }

    private void ChangeShieldState(bool state)
    {
        thisCollider.enabled = state;
        shieldSprite.gameObject.SetActive(state);
        if(!state)
        {
            isCounting = false;
            isEnabled = false;
            thisCollider.radius = .7f;
        }
    }

    public Color currentColor;
    private float shieldTimeLimit = 2f;
    void Update()
    {
        if (isCounting)
        {
            shieldSprite.SetColor(currentColor);
        }
    }

    private IEnumerator ShieldProtection()
    {
        yield return new WaitForSeconds(shieldTimeLimit - .667f);
        animation.Play();
        yield return new WaitForSeconds(.667f);
        chopper.ActivateColliders();
        ChangeShieldState(false);
    }
}
