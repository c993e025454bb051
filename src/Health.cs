/*
 * Keeps a hit-point value that HitInfo lowers with positive damage and raises with negative
 * damage. Each accepted change is announced through Changed, and reaching zero raises Died once.
 * Start creates the status effects named in possibleEffects by reflection. FixedUpdate then
 * advances them every physics step and runs a regeneration timer that heals by healAmount after a
 * quiet period following damage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct HitInfo
{
    public float damage;
    public string attackerName;
    public Transform attacker;
    public HitInfo(float damage, string attacker)
    {
        this.damage = damage;
        this.attackerName = attacker;
        this.attacker = null;
    }
    public HitInfo(float damage, string attackerName, Transform attacker)
    {
        this.damage = damage;
        this.attackerName = attackerName;
        this.attacker = attacker;
    }
}
public struct DeathInfo
{
    public string murderer;

    public DeathInfo(string murderer)
    {
        this.murderer = murderer;
    }
}
[Serializable]
public class Health : MonoBehaviour
{
    public float startingValue;
    /// <summary>
    /// Keyed by each effect's Name, while FixedUpdate looks effects up by the possibleEffects
    /// entries, so each entry must equal its effect's Name.
    /// </summary>
    public Dictionary<string, IStatusEffect> effectByName = new Dictionary<string, IStatusEffect>();
    public List<string> possibleEffects;
    public float value;
    public Action<HitInfo> Changed;

    public bool isDead = false;
    public Action<DeathInfo> Died;

    public string[] alignedWith;

    [Header("Regeneration")]
    public bool autoRegen;
    public float timeToRegen; // seconds to start regeneration
    [HideInInspector]
    public float startingTimeToRegen;
    public float regenFrequancy; // time between regeneration cycles
    [HideInInspector]
    public float startingRegenFrequancy;
    public float healAmount;

    void Start()
    {
        value = startingValue;
        startingTimeToRegen = timeToRegen;
        startingRegenFrequancy = regenFrequancy;
        foreach(string T in possibleEffects)
        {
            // Each entry must name a type that Type.GetType resolves and that has a parameterless
            // constructor; two effects with the same Name make Add throw.
            IStatusEffect effect = Activator.CreateInstance(Type.GetType(T)) as IStatusEffect;
            effect.Start(this);
            effectByName.Add(effect.Name, effect);
            
        }
    }

    void FixedUpdate()
    {
        timeToRegen -= Time.fixedDeltaTime;
        // With timeToRegen 3 and regenFrequancy 1, healing starts 3 s after the last damage and
        // then repeats about every second until value reaches startingValue.
        if (autoRegen && value < startingValue && timeToRegen <= 0)
        {
            regenFrequancy -= Time.fixedDeltaTime;
            if (regenFrequancy <= 0)
            {
                regenFrequancy = startingRegenFrequancy;
                // The self name "this" passes Change only with negative damage, which heals.
                Change(new HitInfo(-healAmount, "this"));
            }
        }
        foreach(string key in possibleEffects)
        {
            effectByName[key].Update(this, Time.fixedDeltaTime);
        }
    }

    public void Change(HitInfo hitInfo)
    {
        // Names in alignedWith are ignored completely, heals included.
        if (alignedWith.Contains(hitInfo.attackerName))
        {
            return;
        }
        if (hitInfo.attackerName == "this" && hitInfo.damage >= 0)
        {
            return;
        }
        if (!isDead)
        {
            // The bounds keep value inside 0..startingValue; at 8 of 10, damage 12 becomes 8 and a
            // heal of -5 becomes -2.
            float change = Mathf.Clamp(hitInfo.damage, -startingValue + value, value);
            value -= change;
            if (value <= 0)
            {
                isDead = true;
                // Died fires before Changed, so Changed listeners already see isDead set.
                Died?.Invoke(new DeathInfo(hitInfo.attackerName));
            }
            Changed?.Invoke(hitInfo);
            // Only real damage restarts both regeneration timers, while heals leave them running.
            if (change > 0)
            {
                timeToRegen = startingTimeToRegen;
                regenFrequancy = startingRegenFrequancy;
            }
        }
    }
}
