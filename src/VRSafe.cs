/*
 * Four-button safe keypad. Each press looks up the code digit at that button's own index and
 * appends it to the entered sequence, and after four presses the sequence is compared with the
 * code. A match plays a success sound and starts a coroutine that enables the key and swings the
 * door open, after which presses are ignored. A mismatch plays an error sound and clears the
 * sequence. With distinct code digits, as in the default, the safe opens only when the buttons are
 * pressed in index order 0, 1, 2, 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

[RequireComponent(typeof(AudioSource))]
public class VRSafe : MonoBehaviour
{
    [Header("Hierarchy References")]
    public Transform doorHinge; // The door hinge pivot point
    public XRBaseInteractable[] buttons;    // 4 interactable buttons (size 4)
    public GameObject escapeKey;            // The golden key object located inside the safe

    [Header("Opening Settings")]
    public float openAngle = 90f;         // Angle to open the door
    public float openSpeed = 2f;          // Speed of door opening animation

    [Header("Audio Feedback")]
    public AudioClip clickSound;
    public AudioClip successSound;
    public AudioClip errorSound;

    private List<int> currentInput = new List<int>(); // Sequence of pressed digits
    private bool isOpened = false;
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();

        // Add listeners to each button
        for (int i = 0; i < buttons.Length; i++)
        {
            // The index is copied because a C# for loop shares one variable across iterations;
            // without the copy every lambda would see buttons.Length.
            int buttonIndex = i;
            if (buttons[i] != null)
            {
                // selectEntered fires when a button is selected, so each press adds one digit.
                buttons[i].selectEntered.AddListener((args) => EnterDigit(buttonIndex));
            }
        }
    }

    public void EnterDigit(int index)
    {
        if (isOpened) return;

        // Play click feedback
        if (audioSource != null && clickSound != null)
        {
            audioSource.PlayOneShot(clickSound);
        }

        // Add the actual digit to sequence
        if (EscapeRoomManager.Instance != null)
        {
            // Example with the default code 5, 2, 8, 0: pressing buttons 1, 0, 2, 3 enters 2, 5,
            // 8, 0, which fails at the first position. Without a manager the click still plays but
            // nothing is recorded.
            int digit = EscapeRoomManager.Instance.GetCodeDigit(index);
            currentInput.Add(digit);
            Debug.Log($"Button {index + 1} pressed. Digit added. Sequence length: {currentInput.Count}");

            // The check runs at exactly four entries, and a wrong code clears the list, so it
            // never grows past four.
            if (currentInput.Count == 4)
            {
                CheckCode();
            }
        }
    }

    private void CheckCode()
    {
        bool isCorrect = true;
        for (int i = 0; i < 4; i++)
        {
            if (currentInput[i] != EscapeRoomManager.Instance.GetCodeDigit(i))
            {
                isCorrect = false;
                break;
            }
        }

        if (isCorrect)
        {
            // Success Feedback
            if (audioSource != null && successSound != null)
            {
                audioSource.PlayOneShot(successSound);
            }
            StartCoroutine(OpenSafe());
        }
        else
        {
            // Error Feedback
            Debug.Log("Wrong code! Resetting...");
            if (audioSource != null && errorSound != null)
            {
                audioSource.PlayOneShot(errorSound);
            }
            currentInput.Clear();
        }
    }

    private IEnumerator OpenSafe()
    {
        // The coroutine runs up to its first yield in the same frame as the fourth press, so any
        // press during the swing is already ignored.
        isOpened = true;
        Debug.Log("Safe opening sequence started...");

        // Enable the key
        if (escapeKey != null)
        {
            escapeKey.SetActive(true);
        }

        // Rotate door animation
        Quaternion startRotation = doorHinge.localRotation;
        // Multiplying on the left rotates about the hinge parent's Y axis rather than the hinge's
        // own.
        Quaternion endRotation = Quaternion.Euler(0f, openAngle, 0f) * startRotation;

        float elapsed = 0f;
        while(elapsed < 1f)
        {
            // The swing takes 1/openSpeed seconds, and Slerp clamps any overshoot on the last
            // frame; the coroutine ends once the door reaches openAngle.
            elapsed += Time.deltaTime * openSpeed;
            doorHinge.localRotation = Quaternion.Slerp(startRotation, endRotation, elapsed);
            yield return null;
        }
    }
}
