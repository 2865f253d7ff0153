/*
 * Plays the pop sound at a random pitch between 0.9 and 1.1, so repeated pops sound different.
 */
using UnityEngine;

public class BubbleSoundController : MonoBehaviour
{
    [SerializeField]
    AudioSource popSound;

    public void PlayPopSound()
    {
        popSound.pitch = Random.Range(0.9f, 1.1f);
        popSound.Play();
    }
}
