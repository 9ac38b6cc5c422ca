/*
 * Shows the pause, win and lose screens and switches scenes. The screens are optional references,
 * and each show method does nothing when its object is unassigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {

    public static MenuManager instance;

    public GameObject pauseMenu, winScreen, loseScreen;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    private void Update()
    {
        // Escape toggles the pause menu instead of only opening it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PauseScreen();
        }
    }

    public void LoseScreen()
    {
        if (loseScreen != null)
        {
            loseScreen.SetActive(true);
        }
    }

    public void WinScreen()
    {
        if (winScreen != null)
        {
            winScreen.SetActive(true);
        }
    }

    public void PauseScreen()
    {
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(!pauseMenu.activeSelf);
        }
    }

    public void NewGame()
    {
        // Loads by build index, so the level must sit at index 1 in the build settings.
        SceneManager.LoadScene(1); // load first level
    }

    public void QuitToMenu()
    {
        SceneManager.LoadScene(0); // load first scene, assumes that is the main menu :S
    }

    public void ReloadScene()
    {
        // A reload runs Awake again on every manager, which resets lives, power and the grid.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Quit()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }
}
