/*
 * Hides the status bar on start; when the logo ends, it notifies the UI manager, resets the
 * gameplay camera depth if present, sets a completion flag and destroys itself.
 */
using UnityEngine;

public class LogoAnimController : MonoBehaviour
{
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Static, so it stays readable after this object is destroyed.
    /// </summary>
    public static bool isFinished;
    public static LogoAnimController instance = null;
    public bool debugMode = false;
    private static UnityEngine.Camera gameplayUICamera;

    void Start()
    {
        UIStatusBar.Toggle(false);
    }

    public void OnLogoFinish()
    {
        UIActiveManager.OnLogoFinish();
        if (UIGamePlay.instance != null)
            UIGamePlay.instance.ResetCameraDepth();
        isFinished = true;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
