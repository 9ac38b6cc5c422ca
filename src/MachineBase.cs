/*
 * Base component for anything placed on the grid. It stores level, type, cost and footprint size,
 * and exposes netPower, which subclasses override and PowerManager sums. The connections array
 * belongs to the machine, and the query methods filter it by priority, type, direction or open
 * state. A connection counts as open while its link is null.
 */
using System;
using System.Linq;
using UnityEngine;

public class MachineBase : MonoBehaviour {

    public MachineLevel machineLevel;
    public MachineType machineType;
    public int cost;
    public IntVector2 size;

    public Connection[] connections;

    // virtual so it can be overridden by any classes that actually track power
    public virtual int netPower()
    {
        // Default for machines that neither draw nor make power. BaseSignalMachine returns
        // -powerCost and PowerStation returns powerGen.
        return 0;
    }

    public virtual MachineLevel GetMachineLevel()
    {
        return machineLevel;
    }

    public virtual MachineType GetMachineType()
    {
        return machineType;
    }

    public virtual int GetCost()
    {
        return cost;
    }

    public virtual void SetMachineLevel(MachineLevel level)
    {
        machineLevel = level;
    }

    public virtual void SetMachineType(MachineType type)
    {
        machineType = type;
    }

    public virtual void SetCost(int cost)
    {
        this.cost = cost;
    }

    public Connection GetPrimaryConnection()
    {
        // First throws InvalidOperationException when no connection has PRIMARY priority.
        return connections.Where((conn) => conn.priority.Equals(ConnectionPriority.PRIMARY)).First();
    }

    public Connection[] GetSecondaryConnections()
    {
        return connections.Where((conn) => conn.priority.Equals(ConnectionPriority.SECONDARY)).ToArray();
    }

    public Connection[] GetInputConnections()
    {
        return connections.Where((conn) => conn.type.Equals(ConnectionType.INPUT)).ToArray();
    }

    public Connection[] GetOutputConnections()
    {
        return connections.Where((conn) => conn.type.Equals(ConnectionType.OUTPUT)).ToArray();
    }

    /// <summary>
    /// Used with GetOpenOutputConnections by ConnectionManager to find the candidates that
    /// Connection.Link may pair.
    /// </summary>
    public Connection[] GetOpenInputConnections()
    {
        return connections.Where((conn) => conn.type.Equals(ConnectionType.INPUT) && conn.link == null).ToArray();
    }

    public Connection[] GetOpenOutputConnections()
    {
        return connections.Where((conn) => conn.type.Equals(ConnectionType.OUTPUT) && conn.link == null).ToArray();
    }

    public Connection[] GetDirectionConnection(Direction direction)
    {
        return connections.Where((conn) => conn.direction.Equals(direction)).ToArray();
    }

    public Connection[] GetOpenConnections()
    {
        // Counts inputs and outputs together. ConnectionManager uses it to hide slots with nothing
        // left to wire and to place one indicator per open connection.
        return connections.Where((conn) => conn.link == null).ToArray();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
