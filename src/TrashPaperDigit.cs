/*
 * Marks the third code digit as found the first time ActivatePaperDigit is called; later calls do
 * nothing.
 */
using UnityEngine;
using TMPro;

public class TrashPaperDigit : MonoBehaviour
{
    private bool hasFound = false;

    public void ActivatePaperDigit()
    {
        if (hasFound) return;
        hasFound = true;

        if (EscapeRoomManager.Instance != null)
        {
            EscapeRoomManager.Instance.FindDigit3();
        }

        Debug.Log("Paper digit activated!");
    }
}
