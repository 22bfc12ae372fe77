/*
 * Rescales a slider's maximum to the next power of ten above a value, from 10 up to a cap of
 * 100000. It does not set the slider's value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeProgressBar : MonoBehaviour
{
    public Slider Bar_Progress;

    /// <summary>
    /// Example: 250 sets the maximum to 1000. Any value of 10000 or more sets 100000.
    /// </summary>
    public void ValueChanged(double value)
    {
        if (value < 10d)
        {
            Bar_Progress.maxValue = 10;
        }
        else if (value < 100d)
        {
            Bar_Progress.maxValue = 100;
        }
        else if (value < 1000d)
        {
            Bar_Progress.maxValue = 1000;
        }
        else if (value < 10000d)
        {
            Bar_Progress.maxValue = 10000;
        }
        else
        {
            Bar_Progress.maxValue = 100000;
        }
    }
}
