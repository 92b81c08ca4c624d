using System.Threading.Tasks;

public delegate void AdVisibilityHandler(bool visible);

public interface IAdProvider
{
    event AdVisibilityHandler OnAdVisibilityChanged;

    bool IsReady();

    /// <summary>
    /// Completes once the ad has been watched.
    /// </summary>
    Task ShowAd(string id);
}
