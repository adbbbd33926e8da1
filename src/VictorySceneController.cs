using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class VictorySceneController : MonoBehaviour
{
    [Header("UI References")]
    [SerializeField] private TextMeshProUGUI timeText;

    /// <summary>
    /// The key and the "00:00" fallback must match what VRExitDoor writes.
    /// </summary>
    private void Start()
    {
        // Fetch the saved final time from PlayerPrefs, default to "00:00" if missing
        string finalTime = PlayerPrefs.GetString("EscapeRoom_FinalTime", "00:00");
        
        // Update the text field
        if (timeText != null)
        {
            // Label text is shown as written, with TextMeshPro rich-text colour tags around the
            // time.
            timeText.text = "Tavs laiks: <color=#FFA500>" + finalTime + "</color>";
        }
        else
        {
            Debug.LogWarning("Time Text reference is missing on VictorySceneController!");
        }

        // Ensure cursor is unlocked and visible for UI interaction
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void OnPlayAgainClicked()
    {
        Debug.Log("Loading IxtenorRoom scene...");
        // The scene name must exist in the build settings or loading fails.
        SceneManager.LoadScene("IxtenorRoom");
    }

    public void OnExitClicked()
    {
        Debug.Log("Exiting game...");
        Application.Quit();
    }
}
