/*
 * Stores two float bounds and derives a membership test, a clamp and interpolations from them
 * through Unity's Mathf.
 */
using System;
using System.Linq;
using UnityEngine;

public class Range
{
    public Range() { }
    public Range(float value1, float value2)
    {
        Value1 = value1;
        Value2 = value2;
    }

    public float Value1
    {
        get;
        set;
    }

    public float Value2
    {
        get;
        set;
    }

    public void Init(float value1, float value2)
    {
        Value1 = value1;
        Value2 = value2;
    }

    public bool IsUnion(float value)
    {
        // Both ends are inclusive and the bounds are not reordered, so Range(5, 1) reports false
        // for every value.
        if (Value1 <= value && value <= Value2)
            return true;

        return false;
    }

    public float Clamp(float value)
    {
        // Min and Max order the bounds first, so Range(5, 1) still clamps 7 to 5 and 0 to 1.
        return Mathf.Clamp(value, Mathf.Min(Value1, Value2), Mathf.Max(Value1, Value2));
    }
    
    public float Lerp(float t)
    {
        return Mathf.Lerp(Value1, Value2, t);
    }

    public float InversLerp(float t)
    {
        return Mathf.InverseLerp(Value1, Value2, t);
    }
}
