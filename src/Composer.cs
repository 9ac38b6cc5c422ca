using UnityEngine;
using System.Linq;

/// <summary>
/// Merges every linked input into one signal that keeps all distinct shapes.
/// </summary>
public class Composer : BaseSignalMachine
{
    public override void Process()
    {
        var conns = GetInputConnections();
        // With one or no input connections the previous signal is left unchanged.
        if (conns.Length > 1)
        {
            // Unlinked connections and null signals are skipped, so the average only counts inputs
            // that carry a signal.
            var signals = conns.Where(conn => conn.link != null).Select(conn => ((BaseSignalMachine)conn.link.owner).signal).Where(sig => sig != null).ToArray();
            this.signal = Signal.ComposeSignal(signals);
        }
    }

    void Start()
    {
        GridManager.onPlacement += Process;
        ConnectionManager.onConnection += Process;
    }

    void OnDestroy()
    {
        GridManager.onPlacement -= Process;
        ConnectionManager.onConnection -= Process;
    }

    void Update()
    {

    }
}
