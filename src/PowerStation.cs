/// <summary>
/// Machine whose netPower is its powerGen, a positive share of PowerManager's total.
/// </summary>
public class PowerStation : MachineBase {

    public int powerGen;

    public override int netPower()
    {
        return powerGen;
    }
}
