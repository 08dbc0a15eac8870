/// <summary>
/// An element that acts on the board after the monster's attack; ProcessManager starts the highest
/// priority first and waits for each to call attackOver.
/// </summary>
public interface IEleAttackEle
{
    int priority();
    void StartFunction(ProcessManager.VoidDelegate attackOver);
}

/// <summary>
/// An element's turn action; true when the element will call attackOver itself.
/// </summary>
public delegate bool ElementFunction(ProcessManager.VoidDelegate attackOver);
