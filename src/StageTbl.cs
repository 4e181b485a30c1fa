/*
 * Stage rows keyed by Id, with derived properties that resolve the scene enum, background sprite
 * and background sound anew on each access; StageTbl exposes the rows through TableManager.
 */
using UnityEngine;
using System;
using CommonFramework;

public class Stage
{
  [CSVTableKeyProperty]              public int Id { get; private set; }

  /// <summary>
  /// Public, static and writable, so IsLastStage follows any change to it; with the default, stage
  /// 5 is last.
  /// </summary>
  public static int LAST_STAGE_ID = 5;

  public string Name { get; private set; }
  public int SoundId { get; private set; }
  public string BackgroundName { get; private set; }
  public string StageName { get; private set; }
  public float MapMoveSpeed { get; private set; }
  public float EnemyMoveSpeed { get; private set; }

  /// <summary>
  /// Name upper-cased must match an E_SCENE_INDEX member or Enum.Parse throws; for example, "title"
  /// gives TITLE.
  /// </summary>
  public E_SCENE_INDEX SceneIndex { get { return (E_SCENE_INDEX)Enum.Parse( typeof(E_SCENE_INDEX), Name.ToUpper() ); } }

  public Sprite BackgroundSprite
  {
    get
    {
      return GameObjectSingleton<ResourceManager>.Instance.GetResource<Sprite>(Definition.BACKGROUND_PATH, BackgroundName);
    }
  }

  public Sound BackgroundSound
  {
    get
    {
      // Looks the sound up by SoundId in SoundTbl's id-keyed data.
      return SoundTbl.Instance.GetData(SoundId);
    }
  }

  public bool IsLastStage
  {
    get
    {
      return Id == LAST_STAGE_ID;
    }
  }

  public override string ToString()
  {
    return string.Format("[Stage: Id={0}, Name={1}]", Id, Name );
  }
}

public sealed class StageTbl : BaseTbl<Stage>
{
  public static StageTbl Instance { get { return ClassSingleton<TableManager>.Instance.GetTbl<StageTbl>(); } }
}
