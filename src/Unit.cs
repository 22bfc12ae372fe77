/*
 * Models one purchasable unit whose count, cost, profit and manager state are reactive properties,
 * created only by one of the two Init overloads. Init must run before any other member is used.
 * Buy, AddUpgrade and both Init overloads recompute derived values in UpdateCurrentValues, which
 * also fires enabled, automated abilities that are not cooling. Ability activations come back
 * through OnAbilityActivated and leave as Attack events on OnAttack. Buying past a count threshold
 * unlocks achievements and emits them on OnAchievementEarned. Each multiplier is the product of
 * unlocked achievements and active upgrades of one UpgradeType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

[Serializable]
public class Unit
{
    public IntReactiveProperty CurrentCount { get; private set; }
    public DoubleReactiveProperty CurrentCost { get; private set; }
    public DoubleReactiveProperty CurrentInstantProfit { get; private set; }
    public DoubleReactiveProperty CurrentManagerCost { get; private set; }

    public BoolReactiveProperty IsManaged { get; private set; }

    public string Id;
    public string Name;
    public int StartingCount;
    public double FirstUnitCost;
    public double PrincipalCost;
    public double CostRate;
    public string ManagerName;
    public double InitialManagerCost;
    public double InitialInstantProfit = 1f;
    public bool StartManaged;
    public List<Ability> Abilities = new List<Ability>();
    public double FirstDisplayThreshold;

    public string InputCurrencyId;
    public string OutputCurrencyId;
    public List<UnitAchievement> Achievements = new List<UnitAchievement>();

    public Subject<Attack> OnAttack = new Subject<Attack>();
    public Subject<UnitAchievement> OnAchievementEarned = new Subject<UnitAchievement>();

    public void Init()
    {
        // Achievements must exist before CalcCost and CalcInstantProfit, because GetMultiplier
        // reads their Unlocked flags. CurrentCount must exist before CalcCost.
        Achievements.ForEach(a => a.Init());
        CurrentCount = new IntReactiveProperty(StartingCount);
        CurrentCost = new DoubleReactiveProperty(CalcCost());
        CurrentInstantProfit = new DoubleReactiveProperty(CalcInstantProfit());
        CurrentManagerCost = new DoubleReactiveProperty(InitialManagerCost);
        IsManaged = new BoolReactiveProperty(StartManaged);

        foreach (Ability ability in Abilities)
        {
            ability.Init();
            ability.OnAbilityActivated
                .Subscribe(OnAbilityActivated);
            // A fresh start has no current upgrade. The next one offered is the first upgrade that
            // is not active.
            ability.CurrentUpgrade.Value = null;
            ability.NextUpgrade.Value = ability.Upgrades.FirstOrDefault(u => !u.IsActive.Value);
        }

        UpdateCurrentValues();
    }

    /// <summary>
    /// Restores from a save. Achievements whose UnlockCount the saved count meets start unlocked,
    /// without emitting OnAchievementEarned.
    /// </summary>
    public void Init(UnitSaveData saveData)
    {
        Achievements.ForEach(a => a.Init(saveData.CurrentCount));
        CurrentCount = new IntReactiveProperty(saveData.CurrentCount);
        CurrentCost = new DoubleReactiveProperty(CalcCost());
        CurrentInstantProfit = new DoubleReactiveProperty(CalcInstantProfit());
        CurrentManagerCost = new DoubleReactiveProperty(InitialManagerCost);
        IsManaged = new BoolReactiveProperty(StartManaged);

        foreach (Ability ability in Abilities)
        {
            // First throws if the save has no entry with this ability's id, so every configured
            // ability needs a saved record.
            AbilitySaveData abilitySave = saveData.Abilities.First(a => a.Id == ability.Id);
            ability.Init(abilitySave);
            ability.OnAbilityActivated
                .Subscribe(OnAbilityActivated);

            if (abilitySave.CurrentUpgradeId != string.Empty)
            {
                // Example: if the saved id is at index 2 of 4 upgrades, then Upgrades[2] becomes
                // current, upgrades 0 to 2 are marked active, and Upgrades[3] is next.
                int indToUpgrade = ability.Upgrades.FindIndex(a => a.Id == abilitySave.CurrentUpgradeId);
                ability.CurrentUpgrade.Value = ability.Upgrades[indToUpgrade];
                if (indToUpgrade < ability.Upgrades.Count - 1)
                {
                    ability.NextUpgrade.Value = ability.Upgrades[indToUpgrade + 1];
                }
                ability.Upgrades.GetRange(0, indToUpgrade + 1).ForEach(u => u.IsActive.Value = true);
            }
            // Recomputed from the IsActive flags in every case, so this is the value NextUpgrade
            // keeps. It is null once every upgrade is active.
            ability.NextUpgrade.Value = ability.Upgrades.FirstOrDefault(u => !u.IsActive.Value);
        }

        UpdateCurrentValues();
    }

    public void UseAbility(string abilityId)
    {
        // An unknown id is logged and ignored rather than thrown.
        Ability ability = Abilities.FirstOrDefault(a => a.Id == abilityId);
        if (ability == null)
        {
            Debug.LogError("Hey, we are looking for an ability that isn't in the model: unit="+Id+" ability="+abilityId);
            return;
        }
        ability.Activate();
    }

    public void Buy()
    {
        // Achievements are updated before values are recomputed, so a cost or profit multiplier
        // unlocked by this purchase already applies to the new cost.
        CurrentCount.Value++;
        UpdateAchievements();
        UpdateCurrentValues();
    }

    public void AddUpgrade(string abilityId, string upgradeId)
    {
        // Both lookups use First, so an unknown ability or upgrade id throws.
        Ability ability = Abilities.First(a => a.Id == abilityId);
        UnitUpgrade upgrade = ability.Upgrades.First(u => u.Id == upgradeId);
        upgrade.SetActive(true);
        Debug.Log("Upgrade Added");
        ability.CurrentUpgrade.Value = upgrade;
        ability.NextUpgrade.Value = ability.Upgrades.FirstOrDefault(u => !u.IsActive.Value);
        UpdateCurrentValues();
    }

    public void HireManager()
    {
        IsManaged.Value = true;
        // Only the ability with id "ability_01" becomes automated. Nothing is used here;
        // UpdateCurrentValues fires automated abilities the next time it runs.
        Ability ability = Abilities.First(a => a.Id == "ability_01");
        ability.Automated.Value = true;
    }

    private void OnAbilityActivated(Ability ability)
    {
        // A critical hit multiplies the strength by the ability's current crit multiplier before
        // the Attack is sent.
        bool isCrit = CheckForCritical(ability);
        double attackStrength = CalcAbilityStrength(ability);
        if (isCrit)
        {
            attackStrength *= CalcCritMultiplier(ability);
        }
        OnAttack.OnNext(new Attack(Id, ability.Id, attackStrength, isCrit, ability.AttackEffect));
    }

    private void UpdateAchievements()
    {
        // Every locked achievement whose threshold has been reached unlocks, possibly several per
        // purchase. Each is emitted once, because unlocked ones are filtered out.
        IEnumerable<UnitAchievement> toUnlock = Achievements.Where(a => !a.Unlocked.Value && CurrentCount.Value >= a.UnlockCount);
        foreach(UnitAchievement achievement in toUnlock)
        {
            achievement.Unlocked.Value = true;
            OnAchievementEarned.OnNext(achievement);
        }
    }

    private void UpdateCurrentValues()
    {
        CurrentCost.Value = CalcCost();
        CurrentInstantProfit.Value = CalcInstantProfit();

        foreach (Ability ability in Abilities)
        {
            ability.CurrentStrength.Value = CalcAbilityStrength(ability);
            ability.CurrentCooldownTime.Value = CalcAbilityCooldown(ability);
            ability.Enabled.Value = CheckEnabled(ability);
            // Automated abilities fire here whenever they are enabled and not cooling, so every
            // recompute can trigger an attack.
            if (ability.Enabled.Value && ability.Automated.Value && !ability.Cooling)
            {
                UseAbility(ability.Id);
            }
        }
    }

    private double CalcCost()
    {
        // At zero units the flat first cost applies, with no cost multipliers.
        if (CurrentCount.Value == 0)
        {
            return FirstUnitCost;
        }
        // Example: PrincipalCost 10, CostRate 1.07 and a count of 2 give 10 × 1.1449 = 11.449,
        // before cost multipliers.
        return PrincipalCost * Math.Pow(CostRate, CurrentCount.Value) * GetMultiplier(UpgradeType.Cost);
    }

    private double GetMultiplier(UpgradeType Type)
    {
        double multiplier = 1;

        // Multiplies every unlocked achievement of this type, whatever ability it names.
        Achievements.FindAll(a => a.Unlocked.Value && a.Type == Type).ForEach(a => multiplier *= a.Multiplier);

        return multiplier;
    }

    private double GetMultiplier(string abilityId, UpgradeType Type)
    {
        double multiplier = 1;

        Ability ability = Abilities.First(a => a.Id == abilityId);

        // Only bonuses tied to this ability count: its active upgrades and achievements naming its
        // id.
        ability.Upgrades.FindAll(u => u.IsActive.Value && u.Type == Type).ForEach(u => multiplier *= u.Bonus);
        Achievements.FindAll(a => a.Unlocked.Value && a.Type == Type && a.AbilityId == abilityId).ForEach(a => multiplier *= a.Multiplier);

        return multiplier;
    }

    private double CalcInstantProfit()
    {
        return InitialInstantProfit * GetMultiplier(UpgradeType.InstantProfit);
    }

    private double CalcAbilityStrength(Ability ability)
    {
        double profitMultiplier = GetMultiplier(ability.Id, UpgradeType.Profit);
        // Grows linearly with units beyond the first. Example: StrengthMultiplier 2, AdvanceRate
        // 10 and 21 units give 2 × (1 + 20/10) = 6, before profit multipliers. With one unit the
        // result is the base strength.
        double strength = ability.StrengthMultiplier * (1 + (CurrentCount.Value - 1d) / ability.AdvanceRate) * profitMultiplier;
        return strength;
    }

    private double CalcCritMultiplier(Ability ability)
    {
        return ability.CurrentCritMultiplier.Value;
    }

    private bool CheckForCritical(Ability ability)
    {
        float critChance = ability.CurrentCritChance.Value;
        // Random.value lies between 0 and 1, so a chance of 0.25 crits about one time in four.
        return UnityEngine.Random.value < critChance;
    }

    private double CalcAbilityCooldown(Ability ability)
    {
        double cooldownMultiplier = GetMultiplier(ability.Id, UpgradeType.CooldownTime);
        // A multiplier below 1 shortens the cooldown. Example: an initial 4 seconds with one 0.5
        // bonus gives 2 seconds.
        return ability.InitialCooldownTime * cooldownMultiplier;
    }

    private bool CheckEnabled(Ability ability)
    {
        // Abilities marked StartEnabled skip the unlock checks. Others need an unlocked
        // achievement or an active upgrade of type AbilityUnlock.
        if (ability.StartEnabled)
        {
            return true;
        }

        return Achievements.Any(a => a.Unlocked.Value && a.Type == UpgradeType.AbilityUnlock && a.AbilityId == ability.Id) ||
            ability.Upgrades.Any(a => a.IsActive.Value && a.Type == UpgradeType.AbilityUnlock);
    }
}
