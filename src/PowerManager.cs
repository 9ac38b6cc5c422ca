/*
 * Keeps the grid's total net power. It subscribes to GridManager.onPlacement and recomputes the
 * total after each placement, move or removal by summing netPower over all filled slots.
 */
using UnityEngine;

public class PowerManager : MonoBehaviour {

    public static PowerManager instance;

    public int availableNetPower = 0;

    void Awake()
    {
        instance = this;
        availableNetPower = 0;
        GridManager.onPlacement += OnPlacement;
    }

    void OnDestroy()
    {
        instance = null;
        GridManager.onPlacement -= OnPlacement;
    }

    public void OnPlacement()
    {
        // Reset before summing, so each recount replaces the total instead of adding to it.
        availableNetPower = 0;

        // aggregate all power
        var slots = GridManager.instance.gridSlots;
        int x = slots.GetLength(0), y = slots.GetLength(1);
        // Walks both grid dimensions and skips empty slots. A station making 5 plus a machine
        // costing 3 gives 5 + (-3) = 2.
        for (int i = 0; i < x; i++)
        {
            for (int j = 0; j < y; j++)
            {
                Slot slot = slots[i, j];
                if (slot.placedMachine != null)
                {
                    availableNetPower += slot.placedMachine.netPower();
                }
            }
        }
    }

    public int GetAvailableNetPower()
    {
        return availableNetPower;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
