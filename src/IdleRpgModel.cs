using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

/// <summary>
/// The whole game state: the dataset's units, currencies and enemies, plus the enemy being fought.
/// EnemiesDefeated is null until one of the Init overloads runs.
/// </summary>
[Serializable]
public class IdleRpgModel
{
    public List<Unit> Units = new List<Unit>();
    public List<Currency> Currencies = new List<Currency>();
    public List<EnemyStats> EnemyStats = new List<EnemyStats>();
    public OfflineAccumulation OfflineAccumulation = new OfflineAccumulation();
    public Enemy CurrentEnemy = new Enemy();

    public LongReactiveProperty EnemiesDefeated { get; private set; }

    public void Init()
    {
        Units.ForEach(u => u.Init());
        Currencies.ForEach(c => c.Init());
        CurrentEnemy.Init();
        EnemiesDefeated = new LongReactiveProperty(0);
        OfflineAccumulation.LastTimeOffline = 0;
    }

    /// <summary>
    /// Restores a saved game. First throws if the save lacks a unit or currency of the dataset.
    /// </summary>
    public void Init(SaveData saveData)
    {
        Units.ForEach(u => u.Init(saveData.Units.First(s => s.Id == u.Id)));
        Currencies.ForEach(c => c.Init(saveData.Currencies.First(s => s.Id == c.Id)));
        CurrentEnemy.Init(saveData.CurrentEnemy, EnemyStats);
        EnemiesDefeated = new LongReactiveProperty(saveData.EnemiesDefeated);
        OfflineAccumulation.LastTimeOffline = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - saveData.Timestamp;
    }

    public SaveData GetSaveData()
    {
        SaveData saveData = new SaveData();
        saveData.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        foreach (Unit unit in Units)
        {
            UnitSaveData unitSave = new UnitSaveData(unit);
            unitSave.Abilities = unit.Abilities.ConvertAll(a => new AbilitySaveData(a));
            saveData.Units.Add(unitSave);
        }
        saveData.Currencies = Currencies.ConvertAll(c => new CurrencySaveData(c));
        saveData.CurrentEnemy = new EnemySaveData(CurrentEnemy);
        saveData.EnemiesDefeated = EnemiesDefeated.Value;
        return saveData;
    }
}

/// <summary>
/// Offline accumulation settings from the dataset, and the seconds the player was away (set on load).
/// </summary>
[Serializable]
public class OfflineAccumulation
{
    public double LastTimeOffline;
    public double MinAccumulationTime;
    public double AccumulationRatePerEnemyLevel;
}
