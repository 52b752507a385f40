using game_core;

/// <summary>
/// Gearbox button. gearFlag true is forward, the start; each click toggles it.
/// </summary>
public class gearBehaviour : ButtonBehaviour
{
    private bool _gearFlag = true;

    protected override void action()
    {
        gearFlag = !gearFlag;
    }

    public bool gearFlag
    {
        get { return _gearFlag; }
        set { _gearFlag = value; }
    }
}
