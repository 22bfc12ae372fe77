/// <summary>
/// One hit of a unit's ability, as Unit.OnAttack sends it.
/// </summary>
public class Attack
{
    public string UnitId { get; private set; }
    public string AbilityId { get; private set; }
    public double Strength { get; private set; }
    public bool Critical { get; private set; }
    public string AttackEffect { get; private set; }

    public Attack(string unitId, string abilityId, double strength, bool critical, string attackEffect)
    {
        UnitId = unitId;
        AbilityId = abilityId;
        Strength = strength;
        Critical = critical;
        AttackEffect = attackEffect;
    }
}
