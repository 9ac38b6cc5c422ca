/// <summary>
/// One input or output point on a machine. It is open while link is null, and linking always sets
/// the field on both ends.
/// </summary>
[System.Serializable]
public class Connection
{
    public ConnectionType type;
    public ConnectionPriority priority;
    public Direction direction;
    public IntVector2 position;
    public MachineBase owner;
    // optional link to another connection; this makes the connection active
    // use this to establish which inputs/output of a machine are being used
    public Connection link;

    public Connection(ConnectionType type, ConnectionPriority priority, Direction direction, IntVector2 position, MachineBase owner)
    {
        this.type = type;
        this.priority = priority;
        this.direction = direction;
        this.position = position;
        this.owner = owner;
    }

    public bool Link(Connection link)
    {
        // Only opposite types pair up, so output-to-input or input-to-output. Two inputs or two
        // outputs are refused and leave both untouched.
        if (!type.Equals(link.type))
        {
            this.link = link;
            link.link = this;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the link on both ends. Any end that is an output also has its owner's signal cleared.
    /// Both owners must be BaseSignalMachine or the cast throws.
    /// </summary>
    public static void Unlink(Connection link)
    {
        var otherEnd = link.link;
        if (link != null)
        {
            // this was added to fix splitting being funked
            if (link.type == ConnectionType.OUTPUT)
            {
                ((BaseSignalMachine)link.owner).signal = null;
            }
            link.link = null;
        }
        if (otherEnd != null)
        {
            // this was added to fix splitting being funked
            if (otherEnd.type == ConnectionType.OUTPUT)
            {
                ((BaseSignalMachine)otherEnd.owner).signal = null;
            }
            otherEnd.link = null;
        }
    }

    /// <summary>
    /// Makes at most one link per call and stops at the first one that works. Outputs are tried in
    /// array order.
    /// </summary>
    public static bool Link(Connection[] inputs, Connection[] outputs)
    {
        if (inputs.Length > 0 && outputs.Length > 0)
        {
            // this was added to prioritize linking output with valid signal to open inputs
            foreach (Connection output in outputs)
            {
                var signal = ((BaseSignalMachine)output.owner).signal;
                // An output counts only if its signal is non-null and non-empty and its first
                // shape is neither BLACK nor INVALID. Other outputs are skipped even when open
                // inputs exist.
                if (signal != null && signal.Shape.Length > 0 && signal.Shape[0] != SignalShape.BLACK && signal.Shape[0] != SignalShape.INVALID)
                {
                    foreach (Connection input in inputs)
                    {
                        if (input.link == null)
                        {
                            if (output.Link(input))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

}
