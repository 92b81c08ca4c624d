/*
 * Waits the configured delay after the gaze action. Then, only if the ad provider reports ready,
 * it fades the screen in, shows the ad for the configured id and fades back out once the awaited
 * ShowAd completes.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(GazeFocusable))]
public class AdTrigger : MonoBehaviour
{
    [SerializeField]
    private string id;

    [SerializeField]
    private float delay;

    [Inject]
    private IScreenFade screenFade;

    [Inject]
    private IAdProvider adProvider;

    private void Start()
    {
        GazeFocusable focusable = GetComponent<GazeFocusable>();
        focusable.OnAction += OnAction;
    }

    private async void OnAction(GazeFocusable sender)
    {
        await new WaitForSeconds(delay);

        if (!adProvider.IsReady())
        {
            return;
        }

        bool fading = true;
        screenFade.FadeIn(() =>
        {
            fading = false;
        });

        // Checks once per frame until the fade callback clears the flag, so the ad does not start
        // before the fade-in has finished.
        while (fading)
        {
            await new WaitForEndOfFrame();
        }

        await adProvider.ShowAd(id);

        screenFade.FadeOut();
    }
}
