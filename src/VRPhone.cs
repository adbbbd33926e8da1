using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;
using TMPro;

/// <summary>
/// Grabbable phone that rings from the start and reports digit 2 on the first grab.
/// </summary>
public class VRPhone : MonoBehaviour
{
    [Header("UI Settings")]
    public GameObject phoneScreenCanvas; // The Canvas showing the digit on the phone screen
    public TextMeshProUGUI phoneText;    // The Text component showing the digit

    [Header("Audio Settings")]
    public AudioSource audioSource;       // The AudioSource component on the phone
    public AudioClip beepSound;           // Short beep upon interaction
    public AudioClip ringLoopSound;       // Ringing tone playing in a loop

    private XRBaseInteractable interactable;
    private bool hasInteracted = false;

    private void Start()
    {
        // Ensure phone is grabbable
        interactable = GetComponent<XRBaseInteractable>();
        if (interactable == null)
        {
            // Added at runtime when the object has no interactable, so the phone can be grabbed.
            interactable = gameObject.AddComponent<XRGrabInteractable>();
        }

        // The listener is removed in OnDestroy so a destroyed phone is not left subscribed.
        interactable.selectEntered.AddListener(OnPhoneInteracted);

        // Show the digit on the phone screen from the start
        if (phoneScreenCanvas != null)
        {
            phoneScreenCanvas.SetActive(true);
        }

        // Shows code index 1 from the start; it only counts as found after the grab.
        if (phoneText != null && EscapeRoomManager.Instance != null)
        {
            int code = EscapeRoomManager.Instance.GetCodeDigit(1);
            phoneText.text = code.ToString();
        }

        // Start playing ringing loop sound
        if (audioSource != null && ringLoopSound != null)
        {
            audioSource.clip = ringLoopSound;
            audioSource.loop = true;
            audioSource.Play();
            Debug.Log("Phone started ringing.");
        }
    }

    private void OnPhoneInteracted(SelectEnterEventArgs args)
    {
        if (hasInteracted) return;
        // Only the first grab counts; later grabs do not beep or report again.
        hasInteracted = true;

        // Stop ringing and disable looping
        if (audioSource != null)
        {
            // Stopped before the beep so the ring loop does not play under it.
            audioSource.Stop();
            audioSource.loop = false;
        }

        // Notify game manager that digit 2 is found
        if (EscapeRoomManager.Instance != null)
        {
            EscapeRoomManager.Instance.FindDigit2();
        }

        // Play a single beep interaction sound
        if (audioSource != null && beepSound != null)
        {
            audioSource.PlayOneShot(beepSound);
        }

        Debug.Log("Phone interaction completed. Digit 2 found.");
    }

    private void OnDestroy()
    {
        if (interactable != null)
        {
            interactable.selectEntered.RemoveListener(OnPhoneInteracted);
        }
    }
}
