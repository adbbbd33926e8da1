/*
 * VR pause menu that toggles each time a configured input action is performed. Pausing sets
 * Time.timeScale to zero and places the canvas in front of the main camera. Resuming restores
 * scale 1 and hides the canvas. Restart reloads the active scene and Exit quits the application.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.XR.Interaction.Toolkit;

public class VRPauseMenu : MonoBehaviour
{
    [Header("Input Settings")]
    public InputActionProperty pauseAction;

    [Header("UI Settings")]
    public GameObject pauseMenuCanvas;
    public float distanceFromCamera = 2f;

    private bool isPaused = false;

    private void Start()
    {
        if (pauseMenuCanvas != null)
        {
            pauseMenuCanvas.SetActive(false);
        }
    }

    /// <summary>
    /// The handler is attached in OnEnable and detached in OnDisable, so a disabled menu ignores
    /// the button.
    /// </summary>
    private void OnEnable()
    {
        // Register callback for pause button press
        pauseAction.action.performed += OnPausePressed;
    }

    private void OnDisable()
    {
        pauseAction.action.performed -= OnPausePressed;
    }

    private void OnPausePressed(InputAction.CallbackContext context)
    {
        if (isPaused)
        {
            ResumeGame();
        }
        else
        {
            PauseGame();
        }
    }

    public void PauseGame()
    {
        isPaused = true;
        // A zero time scale halts deltaTime-driven work, including the manager's timer and the
        // door and safe animations.
        Time.timeScale = 0f;

        if (pauseMenuCanvas != null)
        {
            pauseMenuCanvas.SetActive(true);
            PositionMenuInFront();
        }
    }

    public void ResumeGame()
    {
        isPaused = false;
        Time.timeScale = 1f;

        if (pauseMenuCanvas != null)
        {
            pauseMenuCanvas.SetActive(false);
        }
    }

    public void RestartGame()
    {
        // Time.timeScale is global and survives scene loads, so it is reset first or the restarted
        // scene would begin frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void ExitGame()
    {
        Debug.Log("Exiting game...");
        Application.Quit();
    }

    private void PositionMenuInFront()
    {
        // Camera.main is the camera tagged MainCamera.
        Transform cam = Camera.main.transform;
        pauseMenuCanvas.transform.position = cam.position + (cam.forward * distanceFromCamera);
        // LookAt points the canvas's forward axis at the camera. The 180-degree turn then points
        // it away, the orientation a world-space canvas needs to be read from the front.
        pauseMenuCanvas.transform.LookAt(cam);
        pauseMenuCanvas.transform.Rotate(0f, 180f, 0f);
    }
}
