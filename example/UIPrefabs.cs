/*
 * Builds each UI prefab in code. Register hands Prefabs a builder for each "UI/..." key. Each
 * builder creates a root GameObject carrying its screen script and adds child images, texts,
 * buttons and toggles. It then passes the children that script needs to Make.Set, together with a
 * field name of the script. Most texts come from Label, which adds a LocalText holding a Local
 * table id; the id-taking Button and Toggle helpers build on it, and where a script handles a
 * toggle or typer event, Make.Listen names the handling method.
 */
using CommonFramework;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI prefabs, one for each UI table row, at "UI/&lt;E_UI_TYPE name&gt;": each holds what its
/// script refers to. Buttons are not wired: the host's `tap` calls their handlers; toggles call
/// theirs when their value changes.
/// </summary>
public static class UIPrefabs
{
    public static void Register()
    {
        Prefabs.Register("UI/UI_START_SCENE", StartScene);
        Prefabs.Register("UI/UI_TITLE_SCENE", TitleScene);
        Prefabs.Register("UI/UI_TITLE_MENU", TitleMenu);
        Prefabs.Register("UI/UI_MAIN_MENU", MainMenu);
        Prefabs.Register("UI/UI_OPTION", Option);
        Prefabs.Register("UI/UI_SCRIPTING", Scripting);
        Prefabs.Register("UI/UI_DIALOGUE", Dialogue);
        Prefabs.Register("UI/UI_GAME_SCENE", GameScene);
        Prefabs.Register("UI/UI_GAME_OVER", GameOver);
        Prefabs.Register("UI/UI_MAIN_ALBUM", MainAlbum);
        Prefabs.Register("UI/UI_ALBUM", Album);
        Prefabs.Register("UI/UI_LOADING_SCENE", LoadingScene);
        // The PROTECTOR key has no builder method; its root holds only a UIProtector script and
        // gets no children.
        Prefabs.Register("UI/PROTECTOR", () => new GameObject("PROTECTOR", typeof(UIProtector)));
    }

    private static GameObject StartScene()
    {
        GameObject root = new GameObject("UI_START_SCENE", typeof(UIStartScene));
        Make.Image(root, "Logo", "UI/Splash");
        return root;
    }

    private static GameObject TitleScene()
    {
        GameObject root = new GameObject("UI_TITLE_SCENE");
        UITitleScene ui = root.AddComponent<UITitleScene>();
        // The script receives both main images through Make.Set, while the version and license
        // texts go straight into its public fields.
        Make.Set(ui, "m_normalMainImage", Make.Image(root, "NormalMain", "UI/TitleMain"));
        Make.Set(ui, "m_clearMainImage", Make.Image(root, "ClearMain", "UI/TitleMainClear"));
        ui.verText = Make.Text(root, "Version", "ver 1.0");
        ui.lisenceText = Make.Text(root, "License", "(c) Example Studio");
        return root;
    }

    private static GameObject TitleMenu()
    {
        GameObject root = new GameObject("UI_TITLE_MENU", typeof(UITitleMenu));
        Button(root, "StartButton", 1);
        return root;
    }

    private static GameObject MainMenu()
    {
        GameObject root = new GameObject("UI_MAIN_MENU");
        UIMainMenu ui = root.AddComponent<UIMainMenu>();
        // Unlike Option and MainAlbum, the single TO_OPEN state here names no script method
        // (null).
        Make.Animator(root, null, ("TO_OPEN", 0.3f, null));
        Button(root, "StartButton", 1);
        Button(root, "AlbumButton", 2);
        Button(root, "OptionButton", 3);
        // The string overload gives this button a fixed label with no LocalText, so its text is
        // not taken from the Local table.
        Button(root, "FacebookButton", "Facebook");

        GameObject popup = Make.Child(root, "QuitPopup");
        Label(popup, "Message", 5);
        Button(popup, "YesButton", 6);
        Button(popup, "NoButton", 7);
        // The quit popup is built as a child of the menu and starts hidden; the script only gets a
        // reference to it through UIQuitPopup.
        popup.SetActive(false);
        ui.UIQuitPopup = popup;
        return root;
    }

    private static GameObject Option()
    {
        GameObject root = new GameObject("UI_OPTION");
        UIOption ui = root.AddComponent<UIOption>();
        Make.Animator(root, "TO_OPEN", ("TO_OPEN", 0.3f, "OnFinishOpen"), ("TO_CLOSE", 0.3f, "OnFinishClose"));
        Label(root, "Title", 3);
        Label(root, "SoundLabel", 8);
        Label(root, "MusicLabel", 9);
        Toggle[] soundToggles = { Toggle(root, "SoundOn", 10), Toggle(root, "SoundOff", 11) };
        // Both pairs label their On and Off toggles with the same Local rows, 10 and 11.
        Toggle[] bgmToggles = { Toggle(root, "BGMOn", 10), Toggle(root, "BGMOff", 11) };
        // Only the first toggle of each pair has a change listener; the script still receives each
        // pair whole, with the On toggle at index 0 and the Off toggle at index 1.
        Make.Listen(soundToggles[0].onValueChanged, ui, "OnSoundChange");
        Make.Listen(bgmToggles[0].onValueChanged, ui, "OnBGMChange");
        Make.Set(ui, "m_soundToggles", soundToggles);
        Make.Set(ui, "m_bgmToggles", bgmToggles);
        Button(root, "CloseButton", 12);
        return root;
    }

    private static GameObject Scripting()
    {
        GameObject root = new GameObject("UI_SCRIPTING");
        UIScripting ui = root.AddComponent<UIScripting>();
        Image image = Make.Image(root, "ScriptImage", null);
        Text text = Make.Text(root, "ScriptText", "");
        // The TextTyper sits on the text's own object, and its PrintCompleted event calls the
        // script's OnFinishTyper.
        TextTyper typer = text.gameObject.AddComponent<TextTyper>();
        Make.Listen(typer.PrintCompleted, ui, "OnFinishTyper");
        Make.Set(ui, "m_scriptImage", image);
        Make.Set(ui, "m_text", text);
        Make.Set(ui, "m_textTyper", typer);
        return root;
    }

    private static GameObject Dialogue()
    {
        GameObject root = new GameObject("UI_DIALOGUE");
        UIDialogue ui = root.AddComponent<UIDialogue>();

        GameObject imageGO = Make.Child(root, "DialogueImage");
        DialogueImageController imageCtr = imageGO.AddComponent<DialogueImageController>();
        Make.Animator(imageGO, null,
            ("IDLE", 0f, null),
            ("OpenLeftToCenter", 0.3f, "OnFinishOpenImage"),
            ("OpenRightToCenter", 0.3f, "OnFinishOpenImage"),
            ("CloseCenterToLeft", 0.3f, "OnFinishCloseImage"),
            ("CloseCenterToRight", 0.3f, "OnFinishCloseImage"));
        Make.Set(imageCtr, "m_mainDialogue", ui);
        // Reads the Animator back from imageGO, so this has to follow the Make.Animator call
        // above.
        Make.Set(imageCtr, "m_animator", imageGO.GetComponent<Animator>());
        imageCtr.m_mainImage = Make.Image(imageGO, "MainImage", null);

        GameObject boxGO = Make.Child(root, "DialogueBox");
        DialogueBoxController boxCtr = boxGO.AddComponent<DialogueBoxController>();
        Make.Animator(boxGO, null,
            ("IDLE", 0f, null),
            ("OPEN", 0.3f, "OnFinishOpenBox"),
            ("CLOSE", 0.3f, "OnFinishCloseBox"));
        // Each controller points back to the same UIDialogue, which gets both controllers at the
        // end, so the three scripts reference each other within one prefab.
        Make.Set(boxCtr, "m_mainDialogue", ui);
        Make.Set(boxCtr, "m_animator", boxGO.GetComponent<Animator>());
        Make.Set(boxCtr, "m_dialogueName", Make.Text(boxGO, "Name", ""));
        Text line = Make.Text(boxGO, "Line", "");
        // Only the TextTyper of the Line text is handed over; the Text itself is not stored on the
        // controller.
        Make.Set(boxCtr, "m_dialogueTextTyper", line.gameObject.AddComponent<TextTyper>());

        Make.Set(ui, "m_dialogueImageController", imageCtr);
        Make.Set(ui, "m_dialogueBoxController", boxCtr);
        return root;
    }

    private static GameObject GameScene()
    {
        GameObject root = new GameObject("UI_GAME_SCENE");
        UIGameScene ui = root.AddComponent<UIGameScene>();
        Make.Set(ui, "m_countDown", Make.Text(root, "CountDown", ""));
        Make.Set(ui, "m_bossHP", Make.Text(root, "BossHP", ""));
        ui.playerHP = Make.Text(root, "PlayerHP", "");
        ui.playerHpSlider = Make.Child(root, "PlayerHPSlider").AddComponent<Slider>();
        // The pause toggle's label uses Local row 13, the same row as the pause panel's message
        // below.
        ui.pauseToggleBtn = Toggle(root, "PauseToggle", 13);
        Make.Listen(ui.pauseToggleBtn.onValueChanged, ui, "OnChangeToggleBtn");

        // The pause panel is a child carrying its own UIPause script; the game scene script
        // reaches it through UIPauesParent.
        GameObject pause = Make.Child(root, "PausePanel", typeof(UIPause));
        Label(pause, "Message", 13);
        Button(pause, "ResumeButton", 14);
        Button(pause, "TitleButton", 15);
        Button(pause, "QuitButton", 4);
        ui.UIPauesParent = pause;
        return root;
    }

    private static GameObject GameOver()
    {
        GameObject root = new GameObject("UI_GAME_OVER", typeof(UIGameOver));
        Label(root, "Message", 16);
        return root;
    }

    private static GameObject MainAlbum()
    {
        GameObject root = new GameObject("UI_MAIN_ALBUM");
        UIMainAlbum ui = root.AddComponent<UIMainAlbum>();
        Make.Animator(root, null, ("TO_OPEN", 0.3f, "OnFinishOpen"));
        Label(root, "Title", 2);
        Button(root, "BackButton", 18);

        GameObject scrollView = Make.Child(root, "ScrollView");
        GameObject content = Make.Child(scrollView, "Content");
        ScrollViewItemPool pool = scrollView.AddComponent<ScrollViewItemPool>();
        // The slot prefab is taken from Prefabs.AlbumSlot when this builder runs, and the pool
        // gets Content's transform, not the ScrollView's, as m_content.
        Make.Set(pool, "m_itemPrefab", Prefabs.AlbumSlot);
        Make.Set(pool, "m_content", content.transform);
        Make.Set(ui, "m_scrollViewItemPool", pool);
        return root;
    }

    private static GameObject Album()
    {
        GameObject root = new GameObject("UI_ALBUM");
        UIAlbum ui = root.AddComponent<UIAlbum>();
        Make.Set(ui, "m_albumImage", Make.Image(root, "AlbumImage", null));
        GameObject condition = Make.Child(root, "UnlockCondition");
        Make.Set(ui, "m_albumUnlockCondition", condition);
        Make.Set(ui, "m_albumUnlockConditionText", Make.Text(condition, "Text", ""));
        // The default album sprite is fetched through Make.Art while the prefab is built.
        Make.Set(ui, "defaultSprite", Make.Art("Album/Default"));
        // The array keeps the order Prev, Next, Hide, Back; only Back is localized, and the others
        // carry fixed labels.
        Make.Set(ui, "m_buttonGOList", new GameObject[]
        {
            Button(root, "PrevButton", "Prev"),
            Button(root, "NextButton", "Next"),
            Button(root, "HideButton", "Hide"),
            Button(root, "BackButton", 18),
        });
        // The screen button is only a child with an Image, not one built by the Button helpers, so
        // it has no label or ColorTextButton.
        Make.Set(ui, "m_buttonScreen", Make.Child(root, "ScreenButton", typeof(Image)));
        return root;
    }

    private static GameObject LoadingScene()
    {
        GameObject root = new GameObject("UI_LOADING_SCENE", typeof(UILoadingScene));
        Label(root, "Message", 17);
        return root;
    }

    /// <summary>
    /// A text that shows a Local table row.
    /// </summary>
    private static Text Label(GameObject parent, string name, int localId)
    {
        // The text starts empty; the LocalText on the same object carries the Local row id.
        Text text = Make.Text(parent, name, "");
        Make.Set(text.gameObject.AddComponent<LocalText>(), "m_localID", localId);
        return text;
    }

    private static GameObject Button(GameObject parent, string name, int localId)
    {
        GameObject go = Button(parent, name, "");
        // Relies on the string overload naming its label child "Label"; renaming it there would
        // make Find return null here and this line throw.
        Make.Set(go.transform.Find("Label").gameObject.AddComponent<LocalText>(), "m_localID", localId);
        return go;
    }

    /// <summary>
    /// A button: an image with a label and the pressed look of ColorTextButton.
    /// </summary>
    private static GameObject Button(GameObject parent, string name, string label)
    {
        GameObject go = Make.Child(parent, name);
        Image image = go.AddComponent<Image>();
        image.sprite = Make.Art("UI/Button");
        ColorTextButton colorText = go.AddComponent<ColorTextButton>();
        Make.Set(colorText, "m_buttonImage", image);
        Make.Set(colorText, "m_pressedButtonSprite", Make.Art("UI/ButtonPressed"));
        // The child name Label is what the id overload looks up with transform.Find.
        Make.Set(colorText, "m_buttonText", Make.Text(go, "Label", label));
        Make.Set(colorText, "m_pressedButtonTextColor", Color.yellow);
        return go;
    }

    private static Toggle Toggle(GameObject parent, string name, int localId)
    {
        GameObject go = Make.Child(parent, name);
        // The label is a child text named Label, while the Toggle component goes on the parent
        // object that is returned.
        Label(go, "Label", localId);
        return go.AddComponent<Toggle>();
    }
}
