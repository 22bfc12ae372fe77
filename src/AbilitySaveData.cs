/// <summary>
/// Copies an ability's id, cooldown progress, enabled and automated flags, and current upgrade id
/// out of its reactive properties into plain fields for saving. The parameterless constructor gives
/// an empty instance.
/// </summary>
public class AbilitySaveData
{
    public string Id;
    public float CooldownProgress;
    public bool Enabled;
    public bool Automated;
    public string CurrentUpgradeId;

    public AbilitySaveData() {}

    public AbilitySaveData(Ability ability)
    {
        Id = ability.Id;
        CooldownProgress = ability.CooldownProgress.Value;
        Enabled = ability.Enabled.Value;
        Automated = ability.Automated.Value;
        if (ability.CurrentUpgrade.Value != null)
        {
            CurrentUpgradeId = ability.CurrentUpgrade.Value.Id;
        }
        else
        {
            // An empty string stands for "no upgrade". Unit.Init(UnitSaveData) compares against
            // string.Empty to decide whether to restore upgrades.
            CurrentUpgradeId = string.Empty;
        }
    }
}
