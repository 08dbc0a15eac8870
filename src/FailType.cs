/// <summary>
/// What the fail panel advises: star up, level up or get a pet.
/// </summary>
public enum FailType
{
    STARUP,
    LEVELUP,
    GETPET
}
