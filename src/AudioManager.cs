using UnityEngine;

/// <summary>
/// Plays one-shot sound effects; each scene's manager becomes the shared instance when it wakes.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    void Awake()
    {
        instance = this;
    }

    public void PlaySFXClip(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
