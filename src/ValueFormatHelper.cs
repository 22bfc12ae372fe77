/// <summary>
/// Static number-to-text helpers: whole numbers with group separators, distances with one decimal
/// and " m", and velocities with two decimals and " m/s".
/// </summary>
public static class ValueFormatHelper
{
    public static string FormatZombies(double cost)
    {
        return cost.ToString("N0");
    }

    public static string FormatDistance(double dist)
    {
        return dist.ToString("N1") + " m";
    }

    public static string FormatVelocity(double v)
    {
        return v.ToString("N2") + " m/s";
    }

}
