/*
 * Root save record: a fixed id, a timestamp, unit and currency records, the current enemy and the
 * defeated-enemy count.
 */
using System.Collections.Generic;

public class SaveData
{
    public string Id = "player_save";
    public long Timestamp;
    public List<UnitSaveData> Units = new List<UnitSaveData>();
    public List<CurrencySaveData> Currencies = new List<CurrencySaveData>();
    public EnemySaveData CurrentEnemy;
    public long EnemiesDefeated;

    public SaveData(){}
}
