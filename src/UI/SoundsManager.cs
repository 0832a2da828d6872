/*
 * Exposes the new-task clip set in the inspector and plays any clip once through the one audio
 * source.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip newTaskSound;

    public AudioClip NewTaskSound
    {
        get { return newTaskSound; }
    }

    public void PlaySound(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
