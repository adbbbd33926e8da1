/*
 * Gamepad prop that boots its linked VRGamingConsole the first time the player activates it. Start
 * finds an XR interactable on the object, adds a grab interactable if there is none, and listens
 * for its activate event. OnDestroy removes that listener.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

public class VRGamepadController : MonoBehaviour
{
    [Header("Connections")]
    public VRGamingConsole gamingConsole; // The console this gamepad belongs to

    [Header("Feedback")]
    public Light gamepadLED;
    public AudioSource audioSource;
    public AudioClip clickSound;

    private XRBaseInteractable interactable;
    private bool hasPressed = false;

    private void Start()
    {
        interactable = GetComponent<XRBaseInteractable>();
        if (interactable == null)
        {
            interactable = gameObject.AddComponent<XRGrabInteractable>();
        }

        // The activated event fires when an interactor that is selecting this object sends its
        // activate input.
        interactable.activated.AddListener(OnGamepadButtonPressed);
    }

    private void OnGamepadButtonPressed(ActivateEventArgs args)
    {
        if (hasPressed) return;

        if (gamingConsole == null)
        {
            Debug.LogWarning("Gaming Console reference is missing on the Gamepad!");
            return;
        }

        // The flag is set only after the console check, so a press with no console assigned does
        // not use up the single allowed press.
        hasPressed = true;

        // Turn on gamepad LED
        if (gamepadLED != null)
        {
            gamepadLED.enabled = true;
        }

        // Audio feedback for button press
        if (audioSource != null && clickSound != null)
        {
            audioSource.PlayOneShot(clickSound);
        }

        // Trigger the console boot sequence when the gamepad button is pressed
        gamingConsole.BootConsole();
        Debug.Log("Gamepad button pressed. Console booting triggered.");
    }

    private void OnDestroy()
    {
        if (interactable != null)
        {
            interactable.activated.RemoveListener(OnGamepadButtonPressed);
        }
    }
}
