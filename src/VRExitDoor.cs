/*
 * Exit door that finishes the game when a collider tagged "Key" enters its trigger or OpenDoor is
 * called directly. Opening runs once. It stops the manager's timer, plays a sound, stores the
 * formatted final time in PlayerPrefs, shows the win canvas with that time and fires onDoorOpened.
 * It then starts a coroutine that swings the door and afterwards loads VictoryScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

[RequireComponent(typeof(AudioSource))]
public class VRExitDoor : MonoBehaviour
{
    [Header("Door Settings")]
    public Transform doorTransform;
    public Vector3 openRotationOffset = new Vector3(0f, -90f, 0f);
    public float openSpeed = 2f;

    [Header("Win UI Settings")]
    public GameObject winCanvas;
    public TextMeshProUGUI winTimeText;

    [Header("Audio Settings")]
    public AudioClip doorOpenSound;

    [Header("Events")]
    public UnityEvent onDoorOpened;

    private bool isOpened = false;
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        if (winCanvas != null)
        {
            winCanvas.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isOpened) return;

        if (other.CompareTag("Key"))
        {
            OpenDoor();
        }
    }

    public void OpenDoor()
    {
        if (isOpened) return;
        isOpened = true;

        // Stop the timer
        if (EscapeRoomManager.Instance != null)
        {
            // Stopping the timer first freezes the elapsed time, so the value saved and the value
            // displayed below are the same final time.
            EscapeRoomManager.Instance.StopTimer();
        }

        // Play sound
        if (audioSource != null && doorOpenSound != null)
        {
            audioSource.PlayOneShot(doorOpenSound);
        }

        // Save the final time to PlayerPrefs for the victory scene
        if (EscapeRoomManager.Instance != null)
        {
            // VictorySceneController reads this same key in the next scene and falls back to
            // "00:00" if it is absent; Save writes it out immediately.
            PlayerPrefs.SetString("EscapeRoom_FinalTime", EscapeRoomManager.Instance.GetFormattedTime());
            PlayerPrefs.Save();
        }

        // Show win canvas
        if (winCanvas != null)
        {
            winCanvas.SetActive(true);
            if (winTimeText != null && EscapeRoomManager.Instance != null)
            {
                winTimeText.text = "Your Time: <color=#FFA500>" + EscapeRoomManager.Instance.GetFormattedTime() + "</color>";
            }
        }

        // Animate the door by rotating it
        StartCoroutine(AnimateDoor());

        onDoorOpened?.Invoke();
        Debug.Log("Exit door opened! Escape successful!");
    }

    private IEnumerator AnimateDoor()
    {
        if (doorTransform == null) yield break;

        Quaternion startRotation = doorTransform.localRotation;
        // Multiplying on the right applies the offset in the door's own local axes; the default
        // swings it -90 degrees about its Y axis.
        Quaternion endRotation = startRotation * Quaternion.Euler(openRotationOffset);

        float elapsed = 0f;
        while (elapsed < 1f)
        {
            // Progress runs from 0 to 1 in 1/openSpeed seconds, so the default speed of 2 takes
            // half a second; Slerp clamps any value past 1 on the last frame.
            elapsed += Time.deltaTime * openSpeed;
            doorTransform.localRotation = Quaternion.Slerp(startRotation, endRotation, elapsed);
            yield return null;
        }

        // Wait 1.5 seconds so the player can see the final rotation and the victory canvas, then load VictoryScene
        yield return new WaitForSeconds(1.5f);
        Debug.Log("Transitioning to VictoryScene...");
        SceneManager.LoadScene("VictoryScene");
    }
}
