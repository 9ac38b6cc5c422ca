/*
 * Runs interactive wiring between machines on the grid. DisplayConnections marks a slot as
 * selected and shows an indicator for each open connection on nearby equipped slots. The next
 * StoreManager slot selection reaches SlotSelected, which tries to link the two machines, records
 * a ConnectionLine and clears the display. LateUpdate keeps the overlay, the lines and the
 * indicators on their slots each frame. RemoveConnections deletes the lines of a machine and of
 * the machines feeding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ConnectionManager : MonoBehaviour {

    public static ConnectionManager instance;
    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check; it fires after a
    /// link is made and after each RemoveConnections pass.
    /// </summary>
    public static Action onConnection = () => { };

    bool m_placingConnections = false;
    public bool placingConnections { get { return m_placingConnections; } private set { m_placingConnections = value; } }

    public GameObject slotOverlay;
    public LineRenderer connectionLineRendPrefab;
    public GameObject inputOpenPrefab, outputOpenPrefab;

    public List<ConnectionLine> connectionLines = new List<ConnectionLine>();

    List<Indicator> spawnedIO = new List<Indicator>();

    Slot selectedSlot;
    /// <summary>
    /// Filled by DisplayConnections and checked by SlotSelected, so only a slot in range of the
    /// selected one can complete a link.
    /// </summary>
    List<Slot> slotsInRange = new List<Slot>();

    private void Awake()
    {
        instance = this;
        StoreManager.onSlotSelected += SlotSelected;
    }

    private void OnDestroy()
    {
        instance = null;
        StoreManager.onSlotSelected -= SlotSelected;
    }

    void LateUpdate()
    {
        // The overlay is active only while selectedSlot is set, so this check keeps selectedSlot
        // from being read after cleanup.
        if (slotOverlay.activeSelf)
        {
            slotOverlay.transform.position = selectedSlot.transform.position;
        }

        for (int i = 0; i < connectionLines.Count; i++)
        {
            connectionLines[i].UpdateLine();
        }
        foreach (var item in spawnedIO)
        {
            item.UpdatePosition();
        }
    }

    /// <summary>
    /// AddRange appends rather than replaces, so this depends on CleanUpWiringDisplay having
    /// emptied slotsInRange since the last call.
    /// </summary>
    public void DisplayConnections(Slot slot)
    {
        selectedSlot = slot;
        slotOverlay.SetActive(true);
        placingConnections = true;

        // obtain all nearby slots
        slotsInRange.AddRange(GridManager.instance.GetEquippedSlotsInRange(slot.position));
        // filter out slots with no open connections
        slotsInRange.RemoveAll(s => {
            // Drops slots whose machine has no unlinked connection of either type; the selected
            // slot itself stays if it has open connections.
            return s.placedMachine.GetOpenConnections().Length == 0;
        });

        // for each empty slot, add every open input/output to spawned indicators
        foreach (var s in slotsInRange)
        {
            foreach (var conn in s.placedMachine.GetOpenConnections())
            {
                if (conn.type == ConnectionType.INPUT)
                {
                    spawnedIO.Add(new Indicator(Instantiate(inputOpenPrefab, GameplayManager.instance.transform), s.transform));
                }
                else
                {
                    spawnedIO.Add(new Indicator(Instantiate(outputOpenPrefab, GameplayManager.instance.transform), s.transform));
                }
                // Indicators are parented to the GameplayManager, so scale and local position are
                // reset here and UpdatePosition moves them onto their slot each frame.
                spawnedIO.Last().spawnedIndicator.transform.localScale = Vector3.one;
                spawnedIO.Last().spawnedIndicator.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// An empty slot cancels wiring. A slot outside range, or the selected slot again, does nothing
    /// and leaves the display up.
    /// </summary>
    void SlotSelected(Slot slot)
    {
        if (slot.placedMachine == null)
        {
            // if empty, cleanup the wiring displays
            CleanUpWiringDisplay();
        } else if (slotsInRange.Contains(slot) && selectedSlot != slot)
        {
            // first, check if slot is in AOE and is not self, and has placed machines
            // second, check directions and whether it is an input or output, link if so
            Connection[] iOptions = selectedSlot.placedMachine.GetOpenInputConnections(),
                         oOptions = selectedSlot.placedMachine.GetOpenOutputConnections(),
                         siOptions = slot.placedMachine.GetOpenInputConnections(),
                         soOptions = slot.placedMachine.GetOpenOutputConnections();

            // Tries the selected machine's outputs into the other's inputs first; because of the
            // short-circuit, the reverse direction is tried only when that fails.
            bool selectedOutputLinked = Connection.Link(siOptions, oOptions);
            if (selectedOutputLinked || Connection.Link(iOptions, soOptions))
            {
                // The line goes from the slot whose output was linked to the other one, so its
                // colour comes from the machine that sends the signal.
                connectionLines.Add(selectedOutputLinked ? new ConnectionLine(selectedSlot, slot) : new ConnectionLine(slot, selectedSlot));
                onConnection();
            }

            // Runs whether or not a link was made, so each selection ends the wiring mode.
            CleanUpWiringDisplay();
        }
    }

    public void RemoveConnections(Slot slot)
    {
        RemoveConnections(slot.placedMachine);
    }

    /// <summary>
    /// Removes lines touching the machine, then recurses into the start machine of each removed
    /// line that isn't this machine. With A→B→C, removing C removes B→C, then recurses on B and
    /// removes A→B. Only line objects and list entries change; Connection links are not touched
    /// here.
    /// </summary>
    public void RemoveConnections(MachineBase machine)
    {
        var connections = instance.connectionLines.Where(line => {
            return line.endSlot.placedMachine == machine || line.startSlot.placedMachine == machine;
        });
        foreach (var conn in connections.ToList())
        {
            Destroy(conn.lineRend.gameObject);
            instance.connectionLines.Remove(conn);
            // if machine is not attributed to a line's start slot
            // ensures that recursion doesn't go both ways on a connection
            if (conn.startSlot.placedMachine != machine)
            {
                RemoveConnections(conn.startSlot.placedMachine);
            }
        }

        onConnection();
    }

    void CleanUpWiringDisplay()
    {
        placingConnections = false;
        foreach (var item in spawnedIO)
        {
            Destroy(item.spawnedIndicator);
        }
        spawnedIO.Clear();
        slotsInRange = new List<Slot>();
        selectedSlot = null;
        slotOverlay.SetActive(false);
    }

    public class ConnectionLine
    {
        // generates on construction
        public LineRenderer lineRend;
        public Slot startSlot, endSlot;

        public ConnectionLine(Slot start, Slot end)
        {
            startSlot = start;
            endSlot = end;
            lineRend = Instantiate(instance.connectionLineRendPrefab);
            // Colour is keyed by the first shape of the start machine's signal. SlotSelected
            // always starts the line at the machine whose output Connection.Link accepted, which
            // requires that signal to be non-null and non-empty.
            lineRend.startColor = Signal.shapeToColor[((BaseSignalMachine)startSlot.placedMachine).signal.Shape[0]];
            lineRend.endColor = lineRend.startColor;
            lineRend.transform.SetParent(GridManager.instance.columnParent.transform);
        }

        public void UpdateLine()
        {
            // Writes endpoints 0 and 1 from the live slot positions, so the line follows slots as
            // they move.
            lineRend.SetPosition(0, startSlot.transform.position);
            lineRend.SetPosition(1, endSlot.transform.position);
        }
    }

    class Indicator
    {
        public GameObject spawnedIndicator;
        public Transform target;

        public Indicator(GameObject spawn, Transform tar)
        {
            spawnedIndicator = spawn;
            target = tar;
        }

        public void UpdatePosition()
        {
            spawnedIndicator.transform.position = target.position;
        }
    }
}
