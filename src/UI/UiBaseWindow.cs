using UnityEngine;

/// <summary>
/// A window of the UI; it is visible while its object is active.
/// </summary>
public class UiBaseWindow : MonoBehaviour
{
    public bool IsWindowVisible
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// Called by the UI root when it creates the window.
    /// </summary>
    public virtual void OnSpawn()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
