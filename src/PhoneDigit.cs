/*
 * Phone prop that shows the second code digit on its screen from the start and rings in a loop
 * until it is activated. ActivatePhoneDigit silences the ring, marks digit 2 as found in the
 * manager and plays one beep. The hasFound flag makes any later call do nothing.
 */
using UnityEngine;
using TMPro;

public class PhoneDigit : MonoBehaviour
{
    [Header("UI Settings")]
    public GameObject phoneScreenCanvas;
    public TextMeshProUGUI phoneText;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip beepSound;
    public AudioClip ringLoopSound;

    private bool hasFound = false;

    private void Start()
    {
        if (phoneText != null && EscapeRoomManager.Instance != null)
        {
            // Index 1 is the second digit; this relies on the manager's Awake having set Instance
            // before this Start runs.
            phoneText.text = EscapeRoomManager.Instance.GetCodeDigit(1).ToString();
        }

        if (phoneScreenCanvas != null)
        {
            phoneScreenCanvas.SetActive(true);
        }

        if (audioSource != null && ringLoopSound != null)
        {
            audioSource.clip = ringLoopSound;
            audioSource.loop = true;
            audioSource.Play();
            Debug.Log("Phone digit started ringing.");
        }
    }

    public void ActivatePhoneDigit()
    {
        if (hasFound) return;
        hasFound = true;

        if (audioSource != null)
        {
            // The ring was started with Play on a looping clip, so Stop is what silences it; the
            // beep below uses PlayOneShot and still sounds after the stop.
            audioSource.Stop();
            audioSource.loop = false;
        }

        if (EscapeRoomManager.Instance != null)
        {
            EscapeRoomManager.Instance.FindDigit2();
        }

        if (audioSource != null && beepSound != null)
        {
            audioSource.PlayOneShot(beepSound);
        }

        Debug.Log("Phone digit activated!");
    }
}
