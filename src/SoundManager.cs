using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum SoundName
    {
        SPINSOUND
    }

    /// <summary>
    /// One clip per SoundName, in the enum's order.
    /// </summary>
    public AudioClip[] sounds;
    public AudioSource audioSource;

    public void PlaySound(SoundName soundName)
    {
        audioSource.PlayOneShot(sounds[(int)soundName]);
    }
}
