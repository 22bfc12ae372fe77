/// <summary>
/// Copies an enemy's id, current name, level and hit points out of its reactive properties into
/// plain fields for saving. The parameterless constructor leaves them at defaults.
/// </summary>
public class EnemySaveData
{
    public string Id;
    public string CurrentName;
    public long CurrentLevel;
    public double CurrentHitPoints;

    public EnemySaveData() {}

    public EnemySaveData(Enemy enemy)
    {
        Id = enemy.Id;
        CurrentName = enemy.CurrentName.Value;
        CurrentLevel = enemy.CurrentLevel.Value;
        CurrentHitPoints = enemy.CurrentHitPoints.Value;
    }
}
