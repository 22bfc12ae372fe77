/*
 * Save record for a unit: its id, its count and its ability records. The Unit constructor leaves
 * Abilities empty for the caller to fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitSaveData
{
    public string Id;
    public int CurrentCount;
    public List<AbilitySaveData> Abilities = new List<AbilitySaveData>();

    public UnitSaveData() {}

    public UnitSaveData(Unit unit)
    {
        Id = unit.Id;
        CurrentCount = unit.CurrentCount.Value;
    }

}
