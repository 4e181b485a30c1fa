/*
 * Title scene: entering opens the title UI, resets PlayManager's stage progress and listens for
 * the scripting close; leaving removes both the UI and the listener.
 */
using CommonFramework;

public sealed class TitleSceneMain : BaseSceneMain
{
    public override void EnterScene()
    {
        ClassSingleton<EventManager>.Instance.AddEventListener(E_GAME_EVENT.CLOSE_SCRIPTING, OnEventCloseScripting);

        DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI(E_UI_TYPE.UI_TITLE_SCENE);
        DontDestroyGameObjectSingleton<PlayManager>.Instance.ResetStage();
    }

    public override void ExitScene()
    {
        ClassSingleton<EventManager>.Instance.DelEventListener(E_GAME_EVENT.CLOSE_SCRIPTING, OnEventCloseScripting);
        DontDestroyGameObjectSingleton<UIManager>.Instance.CloseUI(E_UI_TYPE.UI_TITLE_SCENE);
    }

    public void OnEventCloseScripting(BaseEvent<E_GAME_EVENT> evt)
    {
        // When a script shown on the title screen closes, play begins with a switch to the game
        // scene.
        GameObjectSingleton<SceneController>.Instance.ChangeScene(E_SCENE_INDEX.GAME);
    }
}
