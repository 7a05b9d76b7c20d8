/*
 * Runs Act repeatedly while enabled. OnEnable starts one coroutine chosen by type: every frame,
 * every physics step, or every refreshTime seconds. None starts nothing, and OnDisable stops
 * whatever was started. Before each Act, any pending delay is waited out.
 */
using System.Collections;
using UnityEngine;

public class PassiveAbility : Ability
{
    public RefreshType type;
    public float refreshTime;
    public float delay;

    /// <summary>
    /// Only the latest coroutine is kept, which is the one OnDisable stops.
    /// </summary>
    Coroutine mainCoroutine;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        switch (type)
        {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
        }

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if(mainCoroutine != null)
            StopCoroutine(mainCoroutine);
    }


    IEnumerator UpdateCoroutine()
    {
        while (enabled)
        {
            yield return 0;
            if (delay != 0)
            {
                yield return Delay();
            }
            // In per-frame and fixed modes, refreshTime is overwritten with the step length
            // available to Act; in timed mode it stays the wait period.
            refreshTime = Time.deltaTime;
            Act();
        }
    }

    IEnumerator FixedUpdateCoroutine()
    {
        while (enabled)
        {
            yield return new WaitForFixedUpdate();
            if (delay != 0)
            {
                yield return Delay();
            }
            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    IEnumerator TimedCoroutine()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0)
            {
                yield return Delay();
            }
            Act();
        }
    }


    IEnumerator Delay()
    {
        // The wait is consumed: the amount waited is subtracted afterwards, so a delay of 2 is
        // spent after 2 seconds, and if it grew by 1 during the wait, 1 remains for the next
        // cycle. A negative delay is reset to 0 without waiting.
        if (delay > 0)
        {
            float tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        }
        else if(delay < 0)
        {
            delay = 0;
        }
    }

    public enum RefreshType
    {
        Update,
        FixedUpdate,
        TimedDelay,
        None
    }
}
