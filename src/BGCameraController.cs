using UnityEngine;

/// <summary>
/// The background camera: it draws the scrolling stage background behind the play camera.
/// </summary>
public class BGCameraController : MonoBehaviour
{
    public Camera curCamera;

    void Awake()
    {
        curCamera = gameObject.GetComponent<Camera>();
    }

    /// <summary>
    /// Shows or hides the stage background by turning the background camera on or off.
    /// </summary>
    public void DoShowBG(bool inShow)
    {
        curCamera.enabled = inShow;
    }
}
