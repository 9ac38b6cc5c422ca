/*
 * A grid cell button. Clicking an empty cell hands it to the store, which places or moves a
 * machine into it; clicking an occupied cell opens that machine's menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour
{
    public IntVector2 position;
    public MachineBase placedMachine;

    private Button button;
    // Use this for initialization
    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Clicked);
    }

    public void Clicked()
    {
        if (placedMachine == null)
        {
            StoreManager.instance.SlotSelected(this);
        }
        else
        {
            DisplaySlotOptions();
        }
    }

    private void DisplaySlotOptions()
    {
        StoreManager.instance.DisplayMenu(this);
    }
}
