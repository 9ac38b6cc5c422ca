/*
 * Runs the shop and the per-slot menu through a single static instance. Awake splits the prefabs
 * into power and signal lists and builds one priced button per prefab. A button picks a store
 * machine, or the menu picks a grid slot, and the next empty-slot click places or moves it. The
 * slot menu follows its slot, and each menu action reads that slot before hiding the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour {
	public static StoreManager instance;

	public GameObject powerGeneratorParent;
	public GameObject waveGeneratorParent;
	public Button shopButtonPrefab;

	public GameObject slotMenu;
	private Slot slotWithMenuRequest;

	public MachineBase[] machinePrefabs;

	private MachineBase[] powerGenerators;
	private MachineBase[] waveMachines;

	public Slot selectedGridMachineSlot;
	public MachineBase selectedStoreMachine;

	public int availableCurrency = 1000;

	void Awake()
	{
		instance = this;

		GenerateStoreMenus();
	}

	void OnDestroy()
	{
		instance = null;
	}

	void LateUpdate()
	{
		// This runs in LateUpdate, so the menu takes the slot's position after all Update calls
		// this frame.
		if(slotMenu.activeSelf)
		{
			slotMenu.transform.position = slotWithMenuRequest.transform.position;
		}
	}

	/// <summary>
	/// It starts as an empty lambda, so it can be invoked without a null check.
	/// </summary>
	public static Action<Slot> onSlotSelected = (s) => { };

	public void SlotSelected(Slot slot)
	{
		// A pending store purchase wins over a pending move. With neither pending, the click only
		// closes the menu.
		if(selectedStoreMachine != null)
		{
			GridManager.instance.AddMachine(slot.position, selectedStoreMachine);
			// The cost comes off the budget right after placement, and RefundMachine adds it back.
			availableCurrency -= selectedStoreMachine.cost;
			selectedStoreMachine = null;
		}
		else if(selectedGridMachineSlot != null)
		{
			GridManager.instance.MoveMachine(selectedGridMachineSlot.position, slot.position);
			selectedGridMachineSlot = null;
		}
		else
		{
			HideMenu();
		}
		onSlotSelected(slot);
	}

	public MachineBase GetSelectedMachine()
	{
		if(selectedStoreMachine != null){

			return selectedStoreMachine;

		} else if(selectedGridMachineSlot != null){

			return selectedGridMachineSlot.placedMachine;

		} else {
			
			return null;
		}
	}

	public void SelectMachineFromMenu(int machineIndex)
	{
		// Clicking the same store button again clears the selection, so the buttons toggle.
		if(selectedStoreMachine != waveMachines[machineIndex]) {
			selectedStoreMachine = waveMachines[machineIndex];
		} else {
			selectedStoreMachine = null;
		}
	}

	public void SelectPowerFromMenu(int machineIndex)
	{
		if(selectedStoreMachine != powerGenerators[machineIndex]) {
			selectedStoreMachine = powerGenerators[machineIndex];
		} else {
			selectedStoreMachine = null;
		}
	}

	public void SelectMachineFromGrid(Slot slot)
	{
		selectedGridMachineSlot = slot;
	}

	public void RefundMachine(Slot slot)
	{
		availableCurrency += slot.placedMachine.cost;
		GridManager.instance.RemoveMachine(slot.position);
	}

	public void DisplayMenu(Slot slot)
	{
		// The menu opens only when it is hidden, no connections are being placed, and the
		// machine's exact type is not DoomsdayWave. Otherwise the click closes the menu.
		if (!slotMenu.activeSelf && !ConnectionManager.instance.placingConnections && !slot.placedMachine.GetType().Equals(typeof(DoomsdayWave))) {
			slotWithMenuRequest = slot;
			slotMenu.SetActive(true);
		} else {
			HideMenu();
		}

		onSlotSelected(slot);
	}

	public void HideMenu()
	{
		slotMenu.SetActive(false);
		slotWithMenuRequest = null;
	}

	public void Move()
	{
		// This must run before HideMenu, which clears slotWithMenuRequest.
		SelectMachineFromGrid(slotWithMenuRequest);
		HideMenu();
	}

	public void Refund()
	{
		RefundMachine(slotWithMenuRequest);
		HideMenu();
	}

	public void ConnectWires()
	{
		ConnectionManager.instance.DisplayConnections(slotWithMenuRequest);
		HideMenu();
	}

	void GenerateStoreMenus()
	{
		powerGenerators = machinePrefabs.Where(m => m.machineType == MachineType.Power).ToArray();
		waveMachines = machinePrefabs.Where(m => m.machineType == MachineType.Signal).ToArray();

		GenerateMenu(powerGeneratorParent.transform, SelectPowerFromMenu, powerGenerators);
		GenerateMenu(waveGeneratorParent.transform, SelectMachineFromMenu, waveMachines);

	}

	void GenerateMenu(Transform itemParent, Action<int> buttonCallback, MachineBase[] prefabArray)
	{
		for(int i = 0; i < prefabArray.Length; i++)
		{
			Button button = Instantiate(shopButtonPrefab, itemParent);
			button.transform.localScale = Vector3.one;
			// Zeroes only the local z, so the button sits on the parent's plane.
			button.transform.localPosition -= new Vector3(0, 0, button.transform.localPosition.z);
			// Copies the loop variable so each listener keeps its own index rather than the final
			// one.
			int index = i;
			button.onClick.AddListener(() => { buttonCallback(index); });
			button.GetComponentInChildren<Text>().text = "$" + prefabArray[i].cost.ToString();
			// Uses the first Image in the prefab or its children as the button icon.
			button.image.sprite = prefabArray[i].GetComponentInChildren<Image>().sprite;
		}
	}
}
