using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// One ability of a unit. Activating it sends OnAbilityActivated and starts its cooldown, which runs on
/// the frame loop from 0 to 1 and halts while Paused. Its reactive properties are null until one of the
/// Init overloads runs.
/// </summary>
[Serializable]
public class Ability
{
    public BoolReactiveProperty Enabled { get; private set; }
    public BoolReactiveProperty Automated { get; private set; }
    public BoolReactiveProperty Paused { get; private set; }
    public FloatReactiveProperty CooldownProgress { get; private set; }
    public DoubleReactiveProperty CurrentCooldownTime { get; private set; }
    public DoubleReactiveProperty CurrentStrength { get; private set; }
    public FloatReactiveProperty CurrentCritChance { get; private set; }
    public DoubleReactiveProperty CurrentCritMultiplier { get; private set; }
    public ReactiveProperty<UnitUpgrade> CurrentUpgrade { get; private set; }
    public ReactiveProperty<UnitUpgrade> NextUpgrade { get; private set; }
    public ReactiveProperty<Sprite> CurrentIcon { get; private set; }
    public bool Cooling { get; private set; }

    public string Id;
    public bool StartEnabled;
    public double InitialCooldownTime;
    public double StrengthMultiplier;
    public double AdvanceRate = 1;
    public float CritChance;
    public double CritMultiplier = 1;
    public string AttackEffect;
    public Sprite Icon;
    public List<UnitUpgrade> Upgrades = new List<UnitUpgrade>();

    public Subject<Ability> OnAbilityActivated = new Subject<Ability>();

    private IDisposable cooldown;

    public void Init()
    {
        Init(StartEnabled, false, 1f);
    }

    /// <summary>
    /// Restores the saved state; a cooldown that was running when the game was saved resumes.
    /// </summary>
    public void Init(AbilitySaveData saveData)
    {
        Init(saveData.Enabled, saveData.Automated, saveData.CooldownProgress);
    }

    private void Init(bool enabled, bool automated, float cooldownProgress)
    {
        Upgrades.ForEach(u => u.Init());
        Enabled = new BoolReactiveProperty(enabled);
        Automated = new BoolReactiveProperty(automated);
        Paused = new BoolReactiveProperty(false);
        CooldownProgress = new FloatReactiveProperty(1f);
        CurrentCooldownTime = new DoubleReactiveProperty(InitialCooldownTime);
        CurrentStrength = new DoubleReactiveProperty(StrengthMultiplier);
        CurrentCritChance = new FloatReactiveProperty(CritChance);
        CurrentCritMultiplier = new DoubleReactiveProperty(CritMultiplier);
        CurrentUpgrade = new ReactiveProperty<UnitUpgrade>();
        NextUpgrade = new ReactiveProperty<UnitUpgrade>();
        CurrentIcon = new ReactiveProperty<Sprite>(Icon);

        CurrentUpgrade.Subscribe(u => CurrentIcon.Value = u != null ? u.UpgradeIcon : Icon);

        // Skip(1) passes over the values pushed on subscribe: an automated ability starts itself when
        // it becomes automated (its manager is hired) or is unpaused while ready.
        Automated.Skip(1).Where(a => a).Subscribe(_ => Activate());
        Paused.Skip(1).Where(p => !p && Automated.Value).Subscribe(_ => Activate());

        if (cooldownProgress < 1f)
        {
            StartCooldown(cooldownProgress);
        }
    }

    public void Activate()
    {
        if (!Enabled.Value || Paused.Value || Cooling)
        {
            return;
        }

        StartCooldown(0f);
        OnAbilityActivated.OnNext(this);
    }

    private void StartCooldown(float progress)
    {
        Cooling = true;
        CooldownProgress.Value = progress;
        cooldown = Observable.EveryUpdate().Subscribe(_ => Cool());
    }

    private void Cool()
    {
        if (Paused.Value)
        {
            return;
        }

        CooldownProgress.Value = Mathf.Min(1f, CooldownProgress.Value + (float)(Time.deltaTime / CurrentCooldownTime.Value));
        if (CooldownProgress.Value < 1f)
        {
            return;
        }

        cooldown.Dispose();
        Cooling = false;
        if (Automated.Value)
        {
            Activate();
        }
    }
}
