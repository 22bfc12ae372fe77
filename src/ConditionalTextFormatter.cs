/*
 * Writes a number into a Text label using the first FormatRange whose open interval holds the
 * value. That range's Divisor, Formatter and Postfix apply; otherwise DefaultFormat and
 * DefaultPostfix apply, and Prefix always leads. Setting Value shows a number at once. Setting
 * Target with RollUp eases the shown number toward it each frame. An optional slider mirrors the
 * raw number.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class FormatRange
{
    public double Min;
    public double Max;
    public double Divisor;
    public string Formatter;
    public string Postfix;

    public bool ContainsValue(double val)
    {
        // Both bounds are exclusive, so a value exactly equal to Min or Max does not match this
        // range.
        return val > Min && val < Max;
    }
}

[RequireComponent(typeof(Text))]
public class ConditionalTextFormatter : MonoBehaviour
{
    public string Prefix;
    public List<FormatRange> Conditions = new List<FormatRange>();
    public string DefaultFormat;
    public string DefaultPostfix;
    public float Damping = 0.1f;
    public Slider Bar_Progress;
    public bool RollUp;

    private Text text;

    private double original;
    private bool rolling = false;
    private double target;
    public double Target
    {
        get { return target; }
        // With RollUp, only the target is stored, and Update moves the shown value toward it.
        // Otherwise this behaves like setting Value directly.
        set { if (RollUp)
            {
                target = value; rolling = true;
            }
            else
            {
                Value = value;
            }
        }
    }

    public double Value
    {
        get { return original; }
        // Snaps immediately, ends any roll in progress and writes through the Text cached in
        // Awake, so it needs Awake to have run first.
        set { original = value;
            target = value;
            rolling = false;
            text.text = Format(original);
        }
    }

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if (rolling)
        {
            original = Lerp(original, target, Damping);
            text.text = Format(original);
            // The lerp only approaches the target, so it snaps once within 0.00001 to end the
            // roll.
            if (Math.Abs(Value - target) < 0.00001)
            {
                Value = target;
                rolling = false;
            }
        }
        // The slider gets the raw number, not the formatted or divided one.
        if (Bar_Progress != null)
            Bar_Progress.value = (float)original;
    }

    private string Format(double val)
    {
        StringBuilder value = new StringBuilder(Prefix);

        // The first matching range wins, so the list order matters when ranges overlap. Example:
        // Min 1000, Max 1000000, Divisor 1000, Formatter "N1" and Postfix "K" turn 2500 into
        // "2.5K".
        FormatRange cur = Conditions.FirstOrDefault(c => c.ContainsValue(val));

        if (cur == null)
        {
            value.Append(val.ToString(DefaultFormat));
            value.Append(DefaultPostfix);
        }
        else
        {
            value.Append((val / cur.Divisor).ToString(cur.Formatter));
            value.Append(cur.Postfix);
        }

        return value.ToString();
    }

    /// <summary>
    /// Moves a fraction t of the gap per call. With t = 0.1, going from 0 to 100 gives 10, then 19,
    /// then 27.1.
    /// </summary>
    public static double Lerp(double start, double end, double t)
    {
        return (1 - t) * start + t * end;
    }
}
