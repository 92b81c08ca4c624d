/*
 * Moves the audio mixer to the ad snapshot while an ad is shown and back to the normal snapshot
 * afterwards, blending over two seconds.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    private AudioMixerSnapshot normalSnapshot;

    [SerializeField]
    private AudioMixerSnapshot adSnapshot;

    [Inject]
    private IAdProvider adProvider;

    private void Start()
    {
        adProvider.OnAdVisibilityChanged += AdVisibilityChanged;
    }

    private void AdVisibilityChanged(bool visible)
    {
        var snapshot = visible ? adSnapshot : normalSnapshot;

        snapshot.TransitionTo(2f);
    }
}
