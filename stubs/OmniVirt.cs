// Stand-in for the OmniVirt VR ad SDK's VRAd, an ad service that can't be had here: LoadAd makes it ready,
// Show plays for a few seconds of game time, then it is completed. Nothing is paid, shown from a server or signed in.
using System;
using System.Collections;
using UnityEngine;

namespace OmniVirt
{
    public enum AdState { None, Ready, Showing, Completed, Unloaded }

    public class VRAd
    {
        private const float PLAY_TIME = 5f;

        private readonly int adSpaceId;

        public VRAd(int adSpaceId)
        {
            this.adSpaceId = adSpaceId;
        }

        public event Action AdStatusChanged;

        public AdState adState { get; private set; }

        public void LoadAd() => SetState(AdState.Ready);
        public bool IsReady() => adState == AdState.Ready;
        public bool IsCompleted() => adState == AdState.Completed;
        public void Unload() => SetState(AdState.Unloaded);

        public void Show(bool vrMode)
        {
            Debug.Log($"Ad {adSpaceId} playing{(vrMode ? " in VR" : "")}");
            SetState(AdState.Showing);
            Engine.Runner.StartCoroutine(Play());
        }

        private IEnumerator Play()
        {
            yield return new WaitForSeconds(PLAY_TIME);
            if (adState == AdState.Showing)
                SetState(AdState.Completed);
        }

        private void SetState(AdState state)
        {
            adState = state;
            AdStatusChanged?.Invoke();
        }
    }
}
