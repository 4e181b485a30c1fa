using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scenes, registered in build order (E_SCENE_INDEX): each builds the objects its scene holds.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// SystemManager.DebugSwitch field names (and SimpleFps.showFps as "showFps") to turn on.
    /// </summary>
    public static List<string> DebugSwitches = new List<string>();

    /// <summary>
    /// SystemManager's inspector value m_startStageIndex (the stage a run that starts in GAME begins at).
    /// </summary>
    public static int StartStageIndex;

    public static void RegisterAll()
    {
        for (E_SCENE_INDEX index = E_SCENE_INDEX.START; index < E_SCENE_INDEX.MAX; index++)
        {
            E_SCENE_INDEX scene = index;
            // Named as the index; a stage scene's name is also its Stage row's Name.
            EngineHost.RegisterScene(scene.ToString(), () => Build(scene));
        }
    }

    private static void Build(E_SCENE_INDEX scene)
    {
        switch (scene)
        {
            case E_SCENE_INDEX.START:
                System(false);
                new GameObject("StartSceneMain", typeof(StartSceneMain));
                MainCamera();
                break;
            case E_SCENE_INDEX.TITLE:
                // Opened directly, TITLE and GAME set the system up themselves, as LOADING does.
                System(false);
                new GameObject("TitleSceneMain", typeof(TitleSceneMain));
                MainCamera();
                break;
            case E_SCENE_INDEX.GAME:
                // The camera comes with the stage scene added over this one.
                System(false);
                new GameObject("GameSceneMain", typeof(GameSceneMain));
                break;
            case E_SCENE_INDEX.LOADING:
                // Opened directly, this scene sets the system up itself; a later copy removes itself.
                System(false);
                new GameObject("LoadingSceneMain", typeof(LoadingSceneMain));
                MainCamera();
                break;
            case E_SCENE_INDEX.DIALOGUE_TEST:
                System(true);
                new GameObject("DialogueTestSceneMain", typeof(DialogueTestSceneMain));
                MainCamera();
                break;
            default:
                StageLayout.Build(scene - E_SCENE_INDEX.STAGE1 + 1);
                break;
        }
    }

    /// <summary>
    /// The system manager (it persists across scenes), with the frame-rate counter beside it.
    /// </summary>
    private static void System(bool isTestScene)
    {
        GameObject go = new GameObject("SystemManager");
        SystemManager system = go.AddComponent<SystemManager>();
        SimpleFps fps = go.AddComponent<SimpleFps>();
        Make.Set(system, "m_isTestScene", isTestScene);
        Make.Set(system, "m_startStageIndex", StartStageIndex);
        system.curPlayerWeaponType = E_WEAPON_TYPE.WEAPON_TYPE_A;
        system.playerCtrLifeCountMax = 3;
        system.playerCtrLifeCount = 3;

        foreach (string name in DebugSwitches)
        {
            if (name == "showFps")
            {
                fps.showFps = true;
                continue;
            }
            FieldInfo field = typeof(SystemManager.DebugSwitch).GetField(name);
            if (field == null)
            {
                Console.WriteLine("unknown debug switch: " + name);
                continue;
            }
            field.SetValue(system.debugSwitch, true);
        }
    }

    public static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        go.transform.position = new Vector3(0f, 0f, -10f);
        return camera;
    }
}
