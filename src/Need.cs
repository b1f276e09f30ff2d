/*
 * Holds one need whose value decays over time and is clamped to 0–100, and converts that value
 * into a utility score using the curve chosen by scoringType.
 */
using UnityEngine;

[System.Serializable]
public class Need
{
    public enum NeedType { Linear, Exponential, Parabolic }

    public string name;
    public float value = 100f;
    public float decayRate = 1f;
    public NeedType scoringType;

    public void UpdateNeed(float deltaTime)
    {
        value -= decayRate * deltaTime;
        value = Mathf.Clamp(value, 0, 100);
    }

    public float GetUtility()
    {
        switch (scoringType)
        {
            case NeedType.Exponential:
                // Value 100 gives about 1.8, value 0 gives 1101.
                return 1101 * Mathf.Exp(-0.064f * value);

            case NeedType.Parabolic:
                float target = 60f;
                float x = value - target;
                float a = 0.015f;
                float b = 0.30f;
                float c = 19f;
                // Value 60 gives 19, and both 0 and 100 give 55.
                return a * x * x + b * x + c;

            case NeedType.Linear:
            default:
                // Value 100 gives 5, value 0 gives 105.
                return 105 - value;
        }
    }
}
