/*
 * A status effect whose Value builds toward Capacity and drains over time. Reaching Capacity sets
 * HasProcced, and while it is set each Update damages the owner until Value drains to zero. The
 * Value setter clamps the value, switches the procced state and raises Changed, while Health calls
 * Update on every physics step.
 */
using UnityEngine;

public class Poison : IStatusEffect
{
    float value;
    bool hasProcced;
    public string Name => GetType().Name;
    public float Value
    {
        get { return value; }
        // With Capacity 10, adding 12 to 5 stores 10 and procs; the proc clears only after the
        // value drains back to 0.
        set { this.value = Mathf.Clamp(value, 0, Capacity);
            if (HasProcced && this.value <= 0)
            {
                HasProcced = false;
            }
            else if (this.value >= Capacity)
            {
                HasProcced = true;
            }
            Changed?.Invoke(this.value);
        }
    }
    public System.Action<float> Changed { get; set; }
    public float Capacity { get; set; }
    public float Effect { get; set; }
    public bool HasProcced { get { return hasProcced; } private set { hasProcced = value; Procced?.Invoke(value); } }
    public float UnProccedDecreasePerSecond { get; set; }
    public float ProccedDecreasePerSecond { get; set; }
    public System.Action<bool> Procced { get; set; }

    public void Start(Health health)
    {
        Capacity = 10;
        Effect = 0.075f;
        UnProccedDecreasePerSecond = 0.3f;
        ProccedDecreasePerSecond = 0.15f;
    }

    public void Change(Health health, float amount)
    {
        Value += amount;
    }

    public void Update(Health health, float timeDelta)
    {
        if (Value > 0)
        {
            // A full 10 drains at 0.15 per second once procced, lasting about 67 s and dealing
            // about 5 damage in total.
            if (HasProcced)
            {
                Value -= ProccedDecreasePerSecond * timeDelta;
            }
            else
            {
                Value -= UnProccedDecreasePerSecond * timeDelta;
            }
        }
        if (hasProcced)
        {
            // The name "Poison" matches Name, so Health's HUD listener treats this damage as a
            // status effect.
            health.Change(new HitInfo(Effect * timeDelta, "Poison"));
        }
    }
}
