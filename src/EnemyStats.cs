using System;
using UnityEngine;

/// <summary>
/// One kind of enemy in the dataset. It appears for current levels from MinLevel to MaxLevel; its hit
/// points, experience and treasure are the values at level 1 and grow by GrowthRate each level.
/// </summary>
[Serializable]
public class EnemyStats
{
    public string Id;
    public string Name;
    public long MinLevel;
    public long MaxLevel;
    public double BaseHitPoints;
    public double BaseExperience;
    public double BaseTreasure;
    public double ExperiencePerHP;
    public double GrowthRate = 1;
    public Sprite EnemySprite;
}
