/// <summary>
/// Shows a short message to the player; Feedback implements it.
/// </summary>
[SceneInjectable]
public interface IFeedback
{
    void ShowMessage(string message);
}
