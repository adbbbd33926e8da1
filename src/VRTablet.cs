/*
 * Tablet that shows the notepad canvas only while it is held. The canvas is hidden at Start, shown
 * on selectEntered and hidden again on selectExited. If the object has no XR interactable, a grab
 * interactable is added so it can be picked up, and OnDestroy removes both listeners.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.XR.Interaction.Toolkit.Interactables;

public class VRTablet : MonoBehaviour
{
    [Header("UI Reference")]
    public GameObject notepadCanvas; // The Canvas with notepad and story text

    private XRBaseInteractable interactable;

    private void Start()
    {
        interactable = GetComponent<XRBaseInteractable>();
        if (interactable == null)
        {
            interactable = gameObject.AddComponent<XRGrabInteractable>();
        }

        // Add selection checks for grabbing and releasing
        interactable.selectEntered.AddListener(OnTabletGrabbed);
        interactable.selectExited.AddListener(OnTabletReleased);

        // Make sure it's off at the start
        if (notepadCanvas != null)
        {
            // Hiding here means the notepad starts off even if the canvas is active in the scene.
            notepadCanvas.SetActive(false);
        }
    }

    private void OnTabletGrabbed(SelectEnterEventArgs args)
    {
        if (notepadCanvas != null)
        {
            notepadCanvas.SetActive(true);
        }
        Debug.Log("Tablet grabbed - notepad screen turned ON.");
    }

    private void OnTabletReleased(SelectExitEventArgs args)
    {
        if (notepadCanvas != null)
        {
            notepadCanvas.SetActive(false);
        }
        Debug.Log("Tablet released - notepad screen turned OFF.");
    }

    private void OnDestroy()
    {
        if (interactable != null)
        {
            interactable.selectEntered.RemoveListener(OnTabletGrabbed);
            interactable.selectExited.RemoveListener(OnTabletReleased);
        }
    }
}
