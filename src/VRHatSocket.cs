/*
 * Logs the name of any collider tagged "Hat" that enters this trigger; it changes no game state.
 */
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

public class VRHatSocket : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Hat"))
        {
            Debug.Log("Hat put on head: " + other.name);
        }
    }
}
