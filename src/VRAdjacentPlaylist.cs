/*
 * Plays a list of clips one after another on the attached AudioSource, wrapping back to the first
 * after the last. Start plays track 0. On each frame, Update moves to the next index once the
 * source has stopped playing.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VRAdjacentPlaylist : MonoBehaviour
{
    [Tooltip("The list of audio clips to play in sequence")]
    public List<AudioClip> playlist = new List<AudioClip>();

    private AudioSource audioSource;
    private int currentTrackIndex = 0;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        // Disable looping for the simple adjacent playlist
        audioSource.loop = false;

        // An empty list plays nothing here, and Update skips it too.
        if (playlist != null && playlist.Count > 0)
        {
            PlayTrack(currentTrackIndex);
        }
    }

    private void Update()
    {
        // When the current track finishes, play the next adjacent track in the list
        if (playlist.Count > 0 && !audioSource.isPlaying)
        {
            // The modulo wraps around: with three clips, index 2 advances to 0.
            currentTrackIndex = (currentTrackIndex + 1) % playlist.Count;
            PlayTrack(currentTrackIndex);
        }
    }

    private void PlayTrack(int index)
    {
        if (index >= 0 && index < playlist.Count)
        {
            audioSource.clip = playlist[index];
            audioSource.Play();
            Debug.Log($"Playing next playlist track: '{playlist[index].name}'");
        }
    }
}
