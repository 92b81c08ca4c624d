/*
 * Loads another scene when the door receives the gaze action. If the door has no scene name, or an
 * attached Unlockable is still locked, the feedback shows "Locked" instead. The load runs as a
 * coroutine on the injected dispatcher: fade in, load asynchronously, then fade out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(GazeFocusable))]
public class RoomDoor : MonoBehaviour
{
    public string sceneName;

    [Inject]
    private IFeedback feedback;

    [Inject]
    private IScreenFade screenFade;

    [Inject]
    private CoroutineDispatcher coroutineDispatcher;

    private GazeFocusable focusable;
    private Unlockable unlockable;

    void Awake()
    {
        focusable = GetComponent<GazeFocusable>();
        unlockable = GetComponent<Unlockable>();
        focusable.OnAction += OnAction;
    }

    private void OnAction(GazeFocusable sender)
    {
        if (string.IsNullOrEmpty(sceneName))
        {
            feedback.ShowMessage("Locked");
            return;
        }

        if (unlockable != null && unlockable.Locked)
        {
            feedback.ShowMessage("Locked");
            return;
        }

        coroutineDispatcher.HostCoroutine(LoadScene());
    }

    private IEnumerator LoadScene()
    {
        bool fading = true;
        screenFade.FadeIn(() =>
        {
            fading = false;
        });

        // Yields one frame at a time until the fade callback fires, so the scene load starts only
        // after the fade-in finishes.
        while (fading)
        {
            yield return null;
        }

        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName);
        yield return op;

        screenFade.FadeOut();
    }
}
