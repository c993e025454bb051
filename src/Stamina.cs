/*
 * Keeps stamina between 0 and startingValue, regenerating at recoverySpeed per second whenever
 * nothing was spent since the last Update. Emptying it starts a lockout equal to the inspector
 * recoveryTime, which blocks regeneration until StaminaPositive fires. The three events are
 * invoked directly, so each needs a subscriber.
 */
using System;
using UnityEngine;

public class Stamina : MonoBehaviour
{
    public float startingValue;
    public float value;

    public float recoverySpeed;
    public float recoveryTime;

    [HideInInspector]
    public float recoveryTimeMax;

    bool damagedThisFrame;
    public Action<float> StaminaChanged;
    public Action StaminaPositive;
    public Action StaminaOut;

    void Start()
    {
        value = startingValue;
        // The inspector value becomes the lockout length, and the lockout starts inactive.
        recoveryTimeMax = recoveryTime;
        recoveryTime = 0;
    }

    void Update()
    {
        if (!damagedThisFrame && recoveryTime <= 0)
        {
            if (value < startingValue)
            {
                StaminaChange(recoverySpeed * Time.deltaTime);
            }
        }
        if (recoveryTime > 0)
        {
            recoveryTime -= Time.deltaTime;
            if (recoveryTime <= 0)
            {
                StaminaPositive();
            }
        }
        // Clearing the flag here means any drain blocks only the next regeneration step.
        damagedThisFrame = false;
    }

    public void StaminaChange(float difference)
    {
        value = Mathf.Clamp(value + difference, 0, startingValue);
        if (value <= 0)
        {
            recoveryTime = recoveryTimeMax;
            StaminaOut();
        }
        StaminaChanged(value);
        if (difference <= 0)
        {
            // Any zero or negative change counts as a drain.
            damagedThisFrame = true;
        }
    }
}
