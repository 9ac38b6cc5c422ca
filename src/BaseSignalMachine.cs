/// <summary>
/// Abstract base for signal machines: subclasses implement Process, netPower reports powerCost as a
/// negative draw for PowerManager to sum, and Target links the first output connection, if any, to
/// the given connection through Connection.Link.
/// </summary>
public abstract class BaseSignalMachine : MachineBase
{
    public Signal signal;
    public SignalMachineType signalMachineType;
    public int powerCost;

    public abstract void Process();

    public override int netPower()
    {
        return -powerCost;
    }

    public virtual SignalMachineType GetSignalMachineType()
    {
        return signalMachineType;
    }

    public virtual void SetSignalMachineType(SignalMachineType type)
    {
        signalMachineType = type;
    }

    public void Target(Connection c)
    {
        var outputC = GetOutputConnections();
        if (outputC.Length > 0)
        {
            outputC[0].Link(c);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
