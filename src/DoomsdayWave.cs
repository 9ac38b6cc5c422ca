/*
 * Holds the signal of the machine linked to its first input and re-reads it on every grid
 * placement or new connection. A null, empty or INVALID upstream signal leaves the held one
 * unchanged.
 */
using UnityEngine;

public class DoomsdayWave : BaseSignalMachine
{
    public DoomsdayTarget target;

    public override void Process()
    {
        var conn = GetInputConnections()[0];
        if (conn.link != null) {
            var sig = ((BaseSignalMachine)conn.link.owner).signal;
            // Null, INVALID or empty signals are ignored, so the previous valid signal stays.
            if (sig != null && sig.Shape.Length > 0 && sig.Shape[0] != SignalShape.INVALID) {
                this.signal = sig;
            }
        }

    }

    void Start()
    {
        // Unsubscribed in OnDestroy so these static events stop calling a destroyed machine.
        GridManager.onPlacement += Process;
        ConnectionManager.onConnection += Process;
        target = DoomsdayTarget.newTarget();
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
