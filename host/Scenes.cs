// The scenes the code loads by name, built from the project's components as the Unity scenes would hold them. Each
// builder runs inside StandInPlayer.LoadScene (messages held back); the engine stand-in then wires every serialized
// field left unset (the scene's own object of the field's type, or a blank placeholder). A builder sets an inspector
// value only where the code cannot run without one, and says why.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    public const string Boot = "Boot", Title = "Title";

    public static void Register()
    {
        StandInPlayer.RegisterScene(Boot, BuildBoot);
        StandInPlayer.RegisterScene(Title, BuildTitle);
    }

    static GameObject Go(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }
    static T New<T>(string name, Transform parent = null) where T : Component => Go(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>The first scene: dev settings, branding, and the persistent root the later scenes use without creating.</summary>
    static void BuildBoot()
    {
        Go("PreInit", null, typeof(BelviriaPreInit));

        var branding = New<BelviriaBranding>("Branding");
        branding.NextScene = Title;                                                         // the scene BrandFinish loads
        branding.brandTextures = new[] { New<SpriteRenderer>("Logo", branding.transform) }; // StartSequence indexes it

        // Kept across scenes (BelviriaPersistentObject calls DontDestroyOnLoad on this root).
        var root = Go("Persistent", null, typeof(BelviriaPersistentObject), typeof(BelviriaRootController), typeof(BelviriaResource),
            typeof(AudioSource), typeof(BelviriaDialogController), typeof(HinolanguageMgr), typeof(BelviriaServiceVideoAds),
            typeof(BelviriaServiceAnalytics), typeof(BelviriaServiceCenter), typeof(BelviriaServiceBilling), typeof(BelviriaServiceAds),
            typeof(BelviriaServiceSavedGames), typeof(BelviriaServiceQuestsAndEvents)).transform;
        // Objects the persistent components show and hide: children of the persistent root, so they outlive each scene.
        var loading = Go("StaticLoading", root);
        loading.SetActive(false);
        root.GetComponent<BelviriaRootController>().staticLoadingGO = loading;
        var cover = New<BelviriaSceneCover>("Cover", root);
        cover.coverImage = cover.gameObject.AddComponent<Image>();
        Go("Transition", root, typeof(BelviriaTransition));
        var dialogs = root.GetComponent<BelviriaDialogController>();
        dialogs.rootPanel = Go("Dialogs", root, typeof(Canvas)).transform;
        dialogs.overlay = Go("Overlay", dialogs.rootPanel, typeof(Image));
        dialogs.overlay.SetActive(false);
    }

    /// <summary>The title scene: the title screen and the loader that reads the game data.</summary>
    static void BuildTitle()
    {
        var title = New<BelviriaTitleScreenController>("TitleScreen");
        var loader = title.resourceLoader = New<BelviriaResourceLoader>("ResourceLoader");
        loader.xmlAsset = Resources.Load<BelviriaXmlAsset>("ScriptableObjects/XmlAsset");   // the data asset the scene references
        // The loading screen the loader hides when done (its own objects, not the persistent cover).
        loader.loadingBG = New<Image>("LoadingBG", loader.transform);
        loader.loadingBar = New<Image>("LoadingBar", loader.transform);
        loader.loadingText = New<TMPro.TextMeshProUGUI>("LoadingText", loader.transform);
        // The login buttons, hidden until FinishLoadingCallback shows and fades them in.
        title.buttonCG = New<CanvasGroup>("LoginButtons", title.transform);
        title.buttonCG.alpha = 0f;
        title.buttonCG.gameObject.SetActive(false);
    }
}
