/*
 * Plays one-shot clips for a tower build, an enemy reaching the end and a shot, each through the
 * AudioSource on this object.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds through its AudioSource; silent while DataKey.SoundOn is 0.
/// </summary>
public class SoundController : MonoBehaviour
{
    [SerializeField] private AudioClip _towerBuildClip;
    [SerializeField] private AudioClip _enemyEndClip;
    [SerializeField] private AudioClip _shotClip;

    public void PlayTowerBuild()
    {
        Play(_towerBuildClip);
    }

    public void PlayEnemyEnd()
    {
        Play(_enemyEndClip);
    }

    public void PlayShot()
    {
        Play(_shotClip);
    }

    private void Play(AudioClip clip)
    {
        // The saved value is read on every call, so a change to it applies to the very next sound.
        if (GameData.GetData(DataKey.SoundOn) != 0)
        {
            GetComponent<AudioSource>().PlayOneShot(clip);
        }
    }
}
