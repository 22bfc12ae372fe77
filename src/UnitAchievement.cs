/*
 * Describes an achievement that unlocks once a unit's count reaches UnlockCount. It applies
 * Multiplier to values of one UpgradeType, optionally for one ability named by AbilityId. Unlocked
 * only exists after one of the Init overloads runs. Unit reads the flag for its multipliers and
 * sets it when a purchase crosses the threshold. GetDescription turns the type and multiplier into
 * player-facing text.
 */
using System;
using System.Text;
using UniRx;

[Serializable]
public class UnitAchievement
{
    public string Id;
    public string Name;
    public int UnlockCount;
    public UpgradeType Type;
    public string AbilityId;
    public double Multiplier;

    public BoolReactiveProperty Unlocked { get; private set; }

    public void Init()
    {
        Unlocked = new BoolReactiveProperty(false);
    }

    public void Init(int unitCount)
    {
        // Used when loading, so achievements already earned come back unlocked from the saved
        // count.
        Unlocked = new BoolReactiveProperty(unitCount >= UnlockCount);
    }

    public string GetDescription(string unitName)
    {
        StringBuilder description = new StringBuilder();

        switch (Type)
        {
            case UpgradeType.Cost:
                description.Append("The cost of your ");
                description.Append(unitName);
                // Example: a Multiplier of 0.75 gives 1 / 0.25 = 4, producing "1/4".
                description.Append(" is 1/" + Math.Round(1 / (1 - Multiplier)).ToString("N0"));
                description.Append(" cheaper!");
                break;
            case UpgradeType.CooldownTime:
                description.Append("The attack time of your ");
                description.Append(unitName);
                // Example: a Multiplier of 0.5 gives "2.0x faster".
                description.Append(" is " + (1 / Multiplier).ToString("N1"));
                description.Append("x faster!");
                break;
            case UpgradeType.Profit:
                description.Append("The attack power of your ");
                description.Append(unitName);
                // N0 shows the multiplier with no decimals, so a Multiplier of 3 reads "x3".
                description.Append(" is x" + Multiplier.ToString("N0"));
                break;
            case UpgradeType.AbilityUnlock:
                description.Append("You have unlocked a new ability for ");
                description.Append(unitName);
                break;
            // Any other type, such as InstantProfit, yields an empty description.
            default:
                break;
        }

        return description.ToString();
    }

}
