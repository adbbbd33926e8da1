/*
 * Marks the first code digit as found when a collider tagged "Hat" leaves this object's trigger
 * volume; only the first such exit counts.
 */
using UnityEngine;

public class VRCoatRackDigit : MonoBehaviour
{
    private bool found = false;

    private void OnTriggerExit(Collider other)
    {
        if (!found && other.CompareTag("Hat"))
        {
            found = true;
            if (EscapeRoomManager.Instance != null)
            {
                EscapeRoomManager.Instance.FindDigit1();
            }
            Debug.Log("First digit found under the hat!");
        }
    }
}
