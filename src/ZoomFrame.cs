using UnityEngine;

/// <summary>
/// Added by HiddenObjectScene to each zoom background; shows and hides that background.
/// </summary>
public class ZoomFrame : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
