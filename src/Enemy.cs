using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

/// <summary>
/// The enemy being fought. Its level is one more than the number of enemies defeated before it, and
/// its floor of the dungeon (ElevatorLevel) rises every LevelsPerFloor levels. Its reactive properties
/// are null until one of the Init overloads runs.
/// </summary>
[Serializable]
public class Enemy
{
    const long LevelsPerFloor = 5;

    public string Id = string.Empty;
    public StringReactiveProperty CurrentName { get; private set; }
    public LongReactiveProperty CurrentLevel { get; private set; }
    public DoubleReactiveProperty StartingHitPoints { get; private set; }
    public DoubleReactiveProperty CurrentHitPoints { get; private set; }
    public DoubleReactiveProperty CurrentExperiencePerHP { get; private set; }
    public BoolReactiveProperty IsAlive { get; private set; }
    public ReactiveProperty<Sprite> EnemySprite { get; private set; }
    public LongReactiveProperty ElevatorLevel { get; private set; }

    private EnemyStats stats;

    /// <summary>
    /// No enemy yet: Id is empty, and IsAlive is true so that nothing is granted for it.
    /// </summary>
    public void Init()
    {
        Id = string.Empty;
        CurrentName = new StringReactiveProperty(string.Empty);
        CurrentLevel = new LongReactiveProperty(1);
        StartingHitPoints = new DoubleReactiveProperty(0);
        CurrentHitPoints = new DoubleReactiveProperty(0);
        CurrentExperiencePerHP = new DoubleReactiveProperty(0);
        IsAlive = new BoolReactiveProperty(true);
        EnemySprite = new ReactiveProperty<Sprite>();
        ElevatorLevel = new LongReactiveProperty(0);
    }

    /// <summary>
    /// Restores the saved enemy; First throws if its Id is not in the dataset any more.
    /// </summary>
    public void Init(EnemySaveData saveData, List<EnemyStats> allStats)
    {
        Init();
        if (string.IsNullOrEmpty(saveData.Id))
        {
            return;
        }

        Apply(allStats.First(s => s.Id == saveData.Id), saveData.CurrentLevel, saveData.CurrentName);
        CurrentHitPoints.Value = saveData.CurrentHitPoints;
    }

    public void InjectStats(EnemyStats enemyStats, long enemiesDefeated)
    {
        Apply(enemyStats, enemiesDefeated + 1, enemyStats.Name);
        CurrentHitPoints.Value = StartingHitPoints.Value;
        IsAlive.Value = true;
    }

    /// <summary>
    /// The level is set before the name, and the name is always pushed, so that a description built
    /// when the name changes shows this enemy's level even when the name repeats.
    /// </summary>
    private void Apply(EnemyStats enemyStats, long level, string name)
    {
        stats = enemyStats;
        Id = enemyStats.Id;
        CurrentLevel.Value = level;
        StartingHitPoints.Value = Grown(enemyStats.BaseHitPoints);
        CurrentExperiencePerHP.Value = enemyStats.ExperiencePerHP;
        EnemySprite.Value = enemyStats.EnemySprite;
        CurrentName.SetValueAndForceNotify(name);
        ElevatorLevel.Value = (level - 1) / LevelsPerFloor;
    }

    /// <summary>
    /// Total damage taken so far. Kills once, when it reaches the hit points; a dead enemy, or one with
    /// no hit points yet, is left alone.
    /// </summary>
    public void SetDamage(double totalDamage)
    {
        if (!IsAlive.Value || StartingHitPoints.Value <= 0)
        {
            return;
        }

        CurrentHitPoints.Value = Math.Max(0, StartingHitPoints.Value - totalDamage);
        if (CurrentHitPoints.Value <= 0)
        {
            IsAlive.Value = false;
        }
    }

    public double GetExperience()
    {
        return stats == null ? 0 : Grown(stats.BaseExperience);
    }

    public double GetTreasure()
    {
        return stats == null ? 0 : Grown(stats.BaseTreasure);
    }

    private double Grown(double levelOneValue)
    {
        return levelOneValue * Math.Pow(stats.GrowthRate, CurrentLevel.Value - 1);
    }
}
