/*
 * Start screen scene: entering sets PlayManager.IsApplication, which StageSceneMain.Start checks,
 * and opens the start UI, which leaving closes.
 */
using CommonFramework;

public sealed class StartSceneMain : BaseSceneMain
{
    public override void EnterScene()
    {
        DontDestroyGameObjectSingleton<PlayManager>.Instance.IsApplication = true;
        DontDestroyGameObjectSingleton<UIManager>.Instance.OpenUI(E_UI_TYPE.UI_START_SCENE);
    }

    public override void ExitScene()
    {
        DontDestroyGameObjectSingleton<UIManager>.Instance.CloseUI(E_UI_TYPE.UI_START_SCENE);
    }
}
