using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects from Resources, each once on the AudioSource it adds; Main adds it to
/// the object "Game".
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;
    private AudioSource audioSource;
    private bool canPlaySoundEffect = true;

    public static SoundManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void SetCanPlaySoundEffect(bool canPlay)
    {
        canPlaySoundEffect = canPlay;
    }

    public void Play(string path)
    {
        if (canPlaySoundEffect)
        {
            audioSource.PlayOneShot(Resources.Load<AudioClip>(path));
        }
    }

    /// <summary>
    /// Plays the clips one after another, each when the one before has ended.
    /// </summary>
    public void Play(List<string> paths)
    {
        StartCoroutine(PlayInTurn(paths));
    }

    private IEnumerator PlayInTurn(List<string> paths)
    {
        foreach (string path in paths)
        {
            Play(path);
            yield return new WaitForSeconds(Resources.Load<AudioClip>(path).length);
        }
    }
}
