/*
 * Keeps a float clamped between min and max, with cooldown helpers that move it by Time.deltaTime
 * on each call and fire a callback at a bound. Every write except Recharge and Reset goes through
 * Restrict; those two assign a bound directly.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MaxMinFloat
{
    public float current;
    public float max;
    public float min;
    public MaxMinFloat(float _current, float _max, float _min=0)
    {
        current = _current;
        max = _max;
        min = _min;
    }

    public void CooldownReverse(int multiplier=1)
    {
        current += multiplier * Time.deltaTime;
        Restrict();
    }
    public void Cooldown(int multiplier = -1)
    {
        current += multiplier * Time.deltaTime;
        Restrict();
    }

    public void CooldownAction(Action someAction, int multiplier = -1)
    {
        Cooldown(multiplier);
        // Decreasing to min refills the value to max before the action runs, and increasing to max
        // resets it to min; a multiplier of 0 triggers neither.
        if (multiplier < 0 && isMin())
        {
            Recharge();
            someAction();
        }
        else if(multiplier > 0 && isMax())
        {
            Reset();
            someAction();
        }
    }

    public void Set(float val)
    {
        current = val;
        Restrict();
    }

    public void Recharge()
    {
        current = max;
    }

    public void Reset()
    {
        current = min;
    }

    public float Percentage()
    {
        // Example: min 0, max 10 and current 4 give 0.4; equal min and max divide by zero.
        return (current - min) / (max - min);
    }

    public bool isMax()
    {
        return (current == max);
    }

    public bool isMin()
    {
        return (current == min);
    }

    protected MaxMinFloat Restrict()
    {
        if (current > max)
            current = max;
        if (current < min)
            current = min;
        return this;
    }

    /// <summary>
    /// Mutates and returns c1 itself, so a = a + 5 changes the instance that every other reference
    /// sees.
    /// </summary>
    public static MaxMinFloat operator +(MaxMinFloat c1, float c2){
        c1.current += c2;
        return c1.Restrict();
    }

    public static MaxMinFloat operator -(MaxMinFloat c1, float c2)
    {
        c1.current -= c2;
        return c1.Restrict();
    }
}
