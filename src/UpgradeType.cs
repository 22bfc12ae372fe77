/// <summary>
/// What an upgrade or an achievement changes. The dataset names it by number, in this order.
/// </summary>
public enum UpgradeType
{
    Cost,
    CooldownTime,
    Profit,
    AbilityUnlock,
    InstantProfit
}
