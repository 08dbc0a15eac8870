/// <summary>
/// Chains version steps: fromVer1 runs 1→2 then 2→3, and fromVer2 runs only 2→3.
/// </summary>
public class JsonVersionUpdater
{
    public void fromVer1()
    {
        ver1ToVer2();
        ver2ToVer3();
    }

    public void fromVer2()
    {
        ver2ToVer3();
    }

    void ver1ToVer2()
    {
    }

    void ver2ToVer3()
    {
    }

}
