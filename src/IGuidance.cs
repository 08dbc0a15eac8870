/// <summary>
/// An in-level guidance: a list of steps shown one view at a time.
/// </summary>
public interface IGuidance
{
    GuidanceView guidanceView();
    bool IsCanHandle();
    bool StartGuidance();
    bool NextStep();
    void EndGuidance();
}
