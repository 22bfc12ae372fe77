/*
 * Eases Smoothed toward Target once per frame through a UniRx EveryUpdate subscription made in the
 * constructor. Each frame closes a Dampening fraction of the gap and snaps once within 0.00001.
 * Example: with dampening 0.35, going from 0 to 100 gives 35 and then 57.75.
 */
using UniRx;
using System;

public class SmoothDouble
{
    public DoubleReactiveProperty Smoothed { get; private set; }
    public double Dampening = 0.35;

    private bool rolling = false;
    private double target;
    public double Target
    {
        get { return target; }
        // Any new target restarts easing from the current smoothed value.
        set { target = value; rolling = true; }
    }

    public SmoothDouble(double dampening, double initialValue)
    {
        Smoothed = new DoubleReactiveProperty(initialValue);
        Dampening = dampening;
        target = initialValue;
        Observable.EveryUpdate()
            .Subscribe(Update);
    }

    private void Update(long time)
    {
        if (rolling)
        {
            Smoothed.Value = Lerp(Smoothed.Value, target, Dampening);
            // The lerp never lands exactly on the target, so the value snaps to it to stop
            // updating.
            if (Math.Abs(Smoothed.Value - target) < 0.00001)
            {
                Smoothed.Value = target;
                rolling = false;
            }
        }
    }

    public static double Lerp(double start, double end, double t)
    {
        return (1 - t) * start + t * end;
    }
}
