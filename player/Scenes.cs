using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's two scenes as the engine would load them. The player registers them and the tests
/// build them with this same code.
/// </summary>
public static class Scenes
{
    /// <summary>GameManager's Show flag as the Main scene sets it on its GameManager.</summary>
    public static bool ShowFlag;

    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("Main", BuildMain);
    }

    static void CameraAndEventSystem()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static GameObject Canvas()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        return canvas;
    }

    static void BuildStart()
    {
        CameraAndEventSystem();
        Canvas().AddComponent<SetCanvas>();
        UIManager.Instance.ShowUI("StartView");
    }

    static void BuildMain()
    {
        CameraAndEventSystem();
        var managers = new GameObject("Managers");
        managers.AddComponent<SaveManager>();
        managers.AddComponent<AudioManager>();
        managers.AddComponent<GameManager>().Show = ShowFlag;
        managers.AddComponent<Purchaser>();
        managers.AddComponent<GoogleMobileAdsScript>();
        managers.AddComponent<GoogleMobileBannerScript>();
        managers.AddComponent<GoogleMobileInterstitialAdScript>();
        managers.AddComponent<NativeAdNew>();
        Canvas().AddComponent<CanvasController>();
    }

    /// <summary>
    /// Starts the game on a clean engine with that save folder: the Start scene, its loading bar
    /// (each new % told to onProgress), then the Main scene, its first frame and the frame that
    /// starts the blocks made on it.
    /// </summary>
    public static void Boot(string saveFolder, Action<string> onProgress)
    {
        Engine.Reset(saveFolder);
        Register();
        Engine.LoadScene("Start");
        string last = null;
        while (Engine.ActiveScene != "Main")
        {
            Engine.Frame();
            UIStartView start = UnityEngine.Object.FindObjectOfType<UIStartView>();
            if (start != null && start.rate.text != last) onProgress?.Invoke(last = start.rate.text);
        }
        Engine.Frame();
        Engine.Frame();
    }
}
