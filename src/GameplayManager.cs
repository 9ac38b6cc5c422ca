/*
 * Holds the player's lives and resolves a simulation run. RunSimulation checks the doomsday wave's
 * signal against its target, then shows the win screen or takes a life.
 */
using UnityEngine;

public class GameplayManager : MonoBehaviour
{

    public static GameplayManager instance;

    public int lives;

    void Awake()
    {
        instance = this;
        resetLives();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void resetLives()
    {
        lives = 3;
    }

    // called when play button is pressed in hud... duh
    public void RunSimulation()
    {
        // Nothing happens with no lives left or while wiring is in progress.
        if (lives > 0 && !ConnectionManager.instance.placingConnections)
        {
            if (PowerManager.instance.availableNetPower < 0)
                Debug.Log("Insufficient Power");
            else
            {
                DoomsdayWave dw = GridManager.instance.doomsdayWave;
                if (dw.target.Destroyed(dw.signal))
                {
                    MenuManager.instance.WinScreen();
                }
                else if ((--lives) < 1)
                {
                    MenuManager.instance.LoseScreen();
                }
            }
        }
    }
}
