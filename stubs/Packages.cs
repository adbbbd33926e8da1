// A stand-in for three Unity packages, not the packages themselves: the Input System
// (UnityEngine.InputSystem), the XR Interaction Toolkit (UnityEngine.XR.Interaction.Toolkit) and
// TextMeshPro (TMPro). No XR rig or input device is here: the host raises their events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.XR.Interaction.Toolkit;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }

        public event Action<CallbackContext> performed;

        /// <summary>The host's side: the bound button was pressed.</summary>
        public void Perform() { performed?.Invoke(new CallbackContext()); }
    }

    public struct InputActionProperty
    {
        private InputAction embeddedAction;

        // As with Unity's serialized embedded action, there is an action from the start.
        public InputAction action { get { return embeddedAction ??= new InputAction(); } }
    }
}

namespace UnityEngine.XR.Interaction.Toolkit
{
    public class SelectEnterEventArgs { }
    public class SelectExitEventArgs { }
    public class ActivateEventArgs { }

    public class SelectEnterEvent : UnityEvent<SelectEnterEventArgs> { }
    public class SelectExitEvent : UnityEvent<SelectExitEventArgs> { }
    public class ActivateEvent : UnityEvent<ActivateEventArgs> { }
}

namespace UnityEngine.XR.Interaction.Toolkit.Interactables
{
    public abstract class XRBaseInteractable : MonoBehaviour
    {
        public SelectEnterEvent selectEntered { get; } = new SelectEnterEvent();
        public SelectExitEvent selectExited { get; } = new SelectExitEvent();
        public ActivateEvent activated { get; } = new ActivateEvent();
    }

    public class XRGrabInteractable : XRBaseInteractable { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; }
    }
}
