/*
 * Keeps the room's shared game state and renders it into a notepad text field: a four-digit safe
 * code, which of its digits the player has uncovered, and a running timer. Puzzle scripts reach it
 * through the static Instance. They report finds through the FindDigit methods and read digits
 * through GetCodeDigit, and the exit door calls StopTimer and GetFormattedTime. The notepad is
 * rebuilt after every find, once a second while the timer runs, and when the timer stops.
 */
using UnityEngine;
using TMPro;

public class EscapeRoomManager : MonoBehaviour
{
    public static EscapeRoomManager Instance { get; private set; }

    [Header("Code Settings")]
    [SerializeField] private int[] correctCode = new int[] { 5, 2, 8, 0 }; // The correct 4-digit safe code
    /// <summary>
    /// Parallel to correctCode by index; a digit's value appears on the notepad only once its flag
    /// here is set.
    /// </summary>
    private bool[] digitsFound = new bool[4] {false, false, false, false};

    [Header("Story Settings")]
    [TextArea(3, 5)]
    public string storyText = "I woke up in this room with no memory of how I got here. The door is locked, and there is a strange safe on the wall. It seems someone has left clues everywhere...";

    [Header("UI Reference")]
    public TextMeshProUGUI notepadText;

    private float elapsedTime = 0f;
    private bool isTimerRunning = true;

    private void Awake()
    {
        // The first manager to wake becomes the shared instance; any later one destroys its whole
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        UpdateNotepadUI();
    }

    private float lastUiUpdateTime = 0f;

    private void Update()
    {
        if (isTimerRunning)
        {
            // Time.deltaTime is scaled, so while the pause menu sets timeScale to zero the timer
            // does not advance.
            elapsedTime += Time.deltaTime;
            
            // Update the UI only once per second instead of every single frame for efficiency
            if (elapsedTime - lastUiUpdateTime >= 1f)
            {
                // Example: a refresh at 1.02 s sets this mark, so the next one comes on the first
                // frame at or past 2.02 s.
                lastUiUpdateTime = elapsedTime;
                UpdateNotepadUI();
            }
        }
    }

    /// <summary>
    /// These wrappers map one-based digit numbers to zero-based indices, so FindDigit2 marks index
    /// 1.
    /// </summary>
    public void FindDigit1() { SetDigitFound(0); }
    public void FindDigit2() { SetDigitFound(1); }
    public void FindDigit3() { SetDigitFound(2); }
    public void FindDigit4() { SetDigitFound(3); }

    public int GetCodeDigit(int index)
    {
        // Out-of-range indices return 0 instead of throwing.
        if (index >= 0 && index < correctCode.Length) return correctCode[index];
        return 0;
    }

    public void StopTimer()
    {
        isTimerRunning = false;
        UpdateNotepadUI();
        Debug.Log("Timer stopped! Final time: " + GetFormattedTime());
    }

    public string GetFormattedTime()
    {
        // Example: 125.7 s gives 2 minutes and 5 seconds, formatted "02:05"; past 99 minutes the
        // minutes field just grows wider.
        int minutes = Mathf.FloorToInt(elapsedTime / 60f);
        int seconds = Mathf.FloorToInt(elapsedTime % 60f);
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    private void SetDigitFound(int index)
    {
        if (index >= 0 && index < digitsFound.Length)
        {
            // Setting an already-set flag again is harmless; the notepad is simply redrawn.
            digitsFound[index] = true;
            UpdateNotepadUI();
            Debug.Log($"Digit {index + 1} found!");
        }
    }

    public void UpdateNotepadUI()
    {
        // Without a notepad reference nothing is drawn, but the timer keeps counting.
        if (notepadText == null) return;

        string codeStr = "Code: ";
        for (int i = 0; i < 4; i++)
        {
            // Unfound digits print as "_", so with the default code and only the second digit
            // found the line reads "Code: [ _ ] [ 2 ] [ _ ] [ _ ]".
            string digitValue = digitsFound[i] ? correctCode[i].ToString() : "_";
            codeStr += $"[ {digitValue} ] ";
        }

        // The text uses TextMeshPro rich-text tags for the bold headings and the orange time.
        string displayStr = storyText + "\n\n" +
                            "<b>TASKS:</b>\n" +
                            "1. Find the 4-digit code\n" +
                            "2. Open the safe in the corner\n" +
                            "3. Use the key to escape\n\n" +
                            codeStr + "\n\n" +
                            "<b>TIME:</b> <color=#FFA500>" + GetFormattedTime() + "</color>";

        notepadText.text = displayStr;
    }
}
