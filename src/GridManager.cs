using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct IntVector2
{
    public int x, y;

    public IntVector2(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    /// <summary>
    /// Casts truncate toward zero, so (2.9, -1.7) becomes (2, -1). The implicit Vector2 conversion
    /// below does the same.
    /// </summary>
    public IntVector2(float _x, float _y)
    {
        x = (int)_x;
        y = (int)_y;
    }

    public static implicit operator Vector2(IntVector2 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static implicit operator IntVector2(Vector2 vector)
    {
        return new IntVector2(vector.x, vector.y);
    }
}

public class GridManager : MonoBehaviour {

    /// <summary>
    /// Sets both the default grid size (10x10) and the wiring reach, which is half of it (5) each
    /// way.
    /// </summary>
    public const int wirePlacementRange = 10;

    public static Action onPlacement = () => { };

    public static GridManager instance;

    public GameObject columnParent; // this parent's children are columns
    public GameObject columnPrefab;
    public Slot slotPrefab;
    public Slot finalMachine;

    // map of the slots, contains the prefabs
    public Slot[,] gridSlots;

    public DoomsdayWave doomsdayWave { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetGridSize(new IntVector2(wirePlacementRange, wirePlacementRange));
    }

    /// <summary>
    /// pos must be inside gridSlots or the index throws.
    /// </summary>
    public bool IsPositionOccupied(IntVector2 pos)
    {
        if (gridSlots[pos.x, pos.y].placedMachine != null)
        {
            return true;
        }
        return false;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Destroy runs at the end of the frame, so the children can be looped over while they are
    /// being destroyed.
    /// </summary>
    public void SetGridSize(IntVector2 size)
    {
        // remove all columns before re-adding
        foreach (Transform t in columnParent.transform)
        {
            Destroy(t.gameObject);
        }

        // +1 since there's a split at the end
        gridSlots = new Slot[size.x+1, size.y];

        // spawn all columns
        for (int i = 0; i < size.x; i++)
        {
            var column = Instantiate(columnPrefab, columnParent.transform);
            column.transform.localScale = Vector3.one;

            // fill the column with slots
            for (int j = 0; j < size.y; j++)
            {
                var slot = Instantiate(slotPrefab, column.transform);
                slot.position = new IntVector2(i, j);
                gridSlots[i,j] = slot;
                slot.transform.localScale = Vector3.one;
            }
        }

        // default doomsday slot to the right of the grid
        {
            var slot = Instantiate(finalMachine, columnParent.transform);
            doomsdayWave = (DoomsdayWave)slot.placedMachine;
            slot.transform.localScale = Vector3.one;
            int x = size.x;
            for (int j = 0; j < size.y; j++)
            {
                gridSlots[x,j] = slot;
            }
            // hook play button to simulation
            slot.GetComponent<Button>().onClick.AddListener(GameplayManager.instance.RunSimulation);
        }
    }

    public void AddMachine(IntVector2 position, MachineBase machine)
    {
        Slot slot = gridSlots[position.x, position.y];
        // Places a copy of machine, not the given object. With false, the copy keeps its local
        // transform under the slot.
        slot.placedMachine = Instantiate(machine);
        slot.placedMachine.transform.SetParent(slot.transform, false);

        // spawns the machine object and claims the grid space
        onPlacement();
    }

    /// <summary>
    /// Lines are removed while the slot still holds the machine, because RemoveConnections finds
    /// lines by slot.placedMachine. The slot is cleared before onPlacement so the power recount
    /// leaves this machine out.
    /// </summary>
    public void RemoveMachine(IntVector2 position)
    {
        var machine = gridSlots[position.x, position.y].placedMachine;

        if (machine != null)
        { 
            // destroy connections
            ConnectionManager.instance.RemoveConnections(machine);
            foreach (var conn in machine.connections)
            {
                Connection.Unlink(conn);
            }

            // destroys a placed machine object and removes its entry from the grid
            Destroy(machine.gameObject);
            gridSlots[position.x, position.y].placedMachine = null;

            onPlacement();
        }
    }

    public void MoveMachine(IntVector2 fromPosition, IntVector2 toPosition)
    {
        // parent slot is default empty; child placing machine is kept but reparented to the target slot
        var machine = gridSlots[fromPosition.x, fromPosition.y].placedMachine;

        // The source is cleared before the target is set, so moving a machine onto its own
        // position leaves it in place.
        gridSlots[fromPosition.x, fromPosition.y].placedMachine = null;

        gridSlots[toPosition.x, toPosition.y].placedMachine = machine;
        machine.transform.SetParent(gridSlots[toPosition.x, toPosition.y].transform, false);

        onPlacement();
    }

    // gets all slots with a machine, within range
    public Slot[] GetEquippedSlotsInRange(IntVector2 position)
    {
        var slots = new List<Slot>();

        // calc min and max, clamp to grid size
        // max is one past the last slot in reach, so the reach is the same both ways
        int minX = position.x - wirePlacementRange / 2, maxX = position.x + wirePlacementRange / 2 + 1;
        minX = Mathf.Clamp(minX, 0, gridSlots.GetLength(0));
        maxX = Mathf.Clamp(maxX, 0, gridSlots.GetLength(0));
        int minY = position.y - wirePlacementRange / 2, maxY = position.y + wirePlacementRange / 2 + 1;
        minY = Mathf.Clamp(minY, 0, gridSlots.GetLength(1));
        maxY = Mathf.Clamp(maxY, 0, gridSlots.GetLength(1));

        for (int i = minX; i < maxX; i++)
        {
            for (int j = minY; j < maxY; j++)
            {
                // the doomsday slot fills every row of the last column, so it is added once
                if (gridSlots[i, j].placedMachine != null && !slots.Contains(gridSlots[i, j]))
                {
                    slots.Add(gridSlots[i, j]);
                }
            }
        }

        return slots.ToArray();
    }
}
