using System;

[SceneInjectable]
public interface IScreenFade
{
    /// <summary>
    /// Fades the view to black, then calls onComplete.
    /// </summary>
    void FadeIn(Action onComplete);

    void FadeOut();
}
