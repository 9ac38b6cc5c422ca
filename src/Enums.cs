using UnityEngine;

public enum MachineLevel{
	One,
	Two,
	Three
}

public enum MachineType{
    	Power,
    	Signal
}

//shapes which are signaled
public enum SignalShape{
	/// <summary>
	/// INVALID is first, so it is the default value of an unset shape.
	/// </summary>
	INVALID, RED, YELLOW, BLUE, ORANGE, GREEN, PURPLE, WHITE, BLACK
}

//all the different signal machine types
public enum SignalMachineType{
	Generator,
	Composer,
	FreqBooster,
	FreqDamper,
	Summer,
	DoomsdayWave
}

public enum ConnectionPriority{
	PRIMARY,
	SECONDARY
}

public enum ConnectionType{
	INPUT,
	OUTPUT
}

public enum Direction{
	NORTH,
	SOUTH,
	EAST,
	WEST
}
