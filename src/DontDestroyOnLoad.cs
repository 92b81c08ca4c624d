using UnityEngine;

/// <summary>
/// Prevents the game object from being destroyed when a new scene loads
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {
  /// <summary>
  /// Unity applies this only to root objects.
  /// </summary>
  private void Awake() {
    DontDestroyOnLoad(gameObject);
  }
}
