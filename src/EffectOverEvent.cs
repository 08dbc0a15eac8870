/// <summary>
/// Raised when an effect is over.
/// </summary>
public delegate void EffectOverEvent();
