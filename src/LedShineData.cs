/*
 * Bundles a shine type with its count, delay and duration as a value struct, filled in one step by
 * its constructor.
 */
using UnityEngine;

public struct LedShineData
{
   public LedShineType type;
   public float shineCount;
   public float shineDelayTime;
   public float durationTime;

    /// <summary>
    /// Copies each argument into its matching field as given, with no checks or clamping.
    /// </summary>
    public LedShineData(LedShineType type, float shineCount, float shineDelayTime, float durationTime)
    {
        this.type = type;
        this.shineCount = shineCount;
        this.shineDelayTime = shineDelayTime;
        this.durationTime = durationTime;
    }
}
