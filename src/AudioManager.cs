using UnityEngine;

/// <summary>
/// Plays sound effects through one AudioSource: named clips on request, and a random footstep or
/// door clip for each step or door movement.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [SerializeField, Tooltip("Clips played by Play, looked up by their name.")]
    private AudioClip[] _clips;

    [SerializeField, Tooltip("Footstep clips; one is picked at random per step.")]
    private AudioClip[] _footsteps;

    [SerializeField, Tooltip("Door clips; one is picked at random when a door opens or closes.")]
    private AudioClip[] _doorOpens;

    private AudioSource _source;

    private void Awake()
    {
        // The last AudioManager to wake becomes the static instance.
        instance = this;
        _source = GetComponent<AudioSource>();
    }

    public void Play(string name)
    {
        foreach (var clip in _clips)
        {
            if (clip.name == name)
            {
                _source.PlayOneShot(clip);
                return;
            }
        }

        Debug.LogWarning($"[AudioManager] No clip named '{name}'.");
    }

    public void PlayRandomFootstep() => PlayRandom(_footsteps);

    public void PlayRandomDoorOpen() => PlayRandom(_doorOpens);

    private void PlayRandom(AudioClip[] clips)
    {
        // An empty array plays nothing.
        if (clips == null || clips.Length == 0) return;
        _source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
    }
}
