/*
 * Switches the enemy's audio source to match its AI state: Chasing plays the chase clip plus a
 * one-shot sting at 0.8 volume, and every other state plays the passive clip.
 */
using UnityEngine;


public class EnemyAudio : MonoBehaviour
{
    public AudioSource ambientAudio;
    public AudioClip passiveAmbleClip;
    public AudioClip aggroChaseClip;
    public AudioClip aggroSting;

    public void Start()
    {
        ambientAudio = GetComponent<AudioSource>();
    }

    public void SetClip(EnemyAiState state)
    {
        if (state == EnemyAiState.Chasing)
        {
            ambientAudio.clip = aggroChaseClip;
            // Play restarts the source from the start even if the same clip was already assigned.
            ambientAudio.Play();
            ambientAudio.PlayOneShot(aggroSting, 0.8f);
        }
        else
        {
            ambientAudio.clip = passiveAmbleClip;
            ambientAudio.Play();
        }
    }
}
