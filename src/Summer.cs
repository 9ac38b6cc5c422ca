/*
 * Mixes the signals of all linked inputs into one shape with an averaged frequency, recomputing on
 * each grid placement or new connection. Fewer than two input connections give INVALID, as does
 * any mix that SumShapes does not recognise.
 */
using UnityEngine;
using System.Linq;

public class Summer : BaseSignalMachine
{
    public override void Process()
    {
        var conns = GetInputConnections();
        if (conns.Length > 1)
        {
            // Unlinked connections and null signals are skipped.
            var signals = conns.Where(conn => conn.link != null).Select(conn => ((BaseSignalMachine)conn.link.owner).signal).Where(sig => sig != null).ToArray();
            this.signal = Signal.SumSignal(signals);
        } else {
            this.signal = new Signal(SignalShape.INVALID);
        }
    }

    void Start()
    {
        // Unsubscribed in OnDestroy so these static events stop calling a destroyed machine.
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
