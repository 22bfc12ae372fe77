/// <summary>
/// How much of an industry the player may see.
/// </summary>
public enum RevealState
{
    Hidden,
    Revealed,
    Unknown
}
