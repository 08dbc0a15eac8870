/// <summary>
/// The kind of a MaskBgPanel, set on the prefab.
/// </summary>
public enum MaskType
{
}
