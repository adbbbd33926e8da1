/*
 * Console that, once booted, lights its LED, plays a boot sound and plays the TV intro video.
 * After that it shows the TV canvas with the fourth code digit and marks that digit as found.
 * BootConsole runs only once. The reveal happens in OnIntroVideoFinished, either when the video
 * ends or straight away when no video player is assigned.
 */
using UnityEngine;
using UnityEngine.Video;
using TMPro;

public class VRGamingConsole : MonoBehaviour
{
    [Header("TV Integration")]
    public VideoPlayer tvVideoPlayer;
    public GameObject tvScreenCanvas;
    public TextMeshProUGUI digitText;

    [Header("Console Feedback")]
    public Light consoleLED;
    public AudioSource consoleAudio;
    public AudioClip bootSound;

    private bool isBooted = false;

    private void Start()
    {
        if (tvScreenCanvas != null)
        {
            tvScreenCanvas.SetActive(false);
        }
    }

    public void BootConsole()
    {
        if (isBooted) return;
        isBooted = true;

        // Turn on LED light
        if (consoleLED != null)
        {
            consoleLED.enabled = true;
        }

        // Play power on sound
        if (consoleAudio != null && bootSound != null)
        {
            consoleAudio.PlayOneShot(bootSound);
        }

        if (tvVideoPlayer != null)
        {
            tvVideoPlayer.Play();
            // loopPointReached fires when playback reaches the end of the clip; the handler
            // unsubscribes itself so the reveal runs once.
            tvVideoPlayer.loopPointReached += OnIntroVideoFinished;
        }
        else
        {
            // Passing null makes the handler skip its stop-and-unsubscribe step.
            OnIntroVideoFinished(null);
        }

        Debug.Log("Gaming Console is booting...");
    }

    private void OnIntroVideoFinished(VideoPlayer vp)
    {
        if (vp != null)
        {
            vp.Stop();
            vp.loopPointReached -= OnIntroVideoFinished;
        }

        if (tvScreenCanvas != null)
        {
            tvScreenCanvas.SetActive(true);
        }

        if (digitText != null && EscapeRoomManager.Instance != null)
        {
            int code = EscapeRoomManager.Instance.GetCodeDigit(3);
            digitText.text = code.ToString();
            // The digit is marked found only when both the text field and the manager exist.
            EscapeRoomManager.Instance.FindDigit4();
        }

        Debug.Log("Intro video finished. Digit 4 revealed on TV.");
    }
}
