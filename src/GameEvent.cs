/*
 * Declares the game's event, sound and scene identifiers as plain enums. Each starts with NONE at
 * -1, so its first real member is 0 and the members after it count upward from there.
 */
using UnityEngine;

public enum E_GAME_EVENT
{
    NONE = -1,
    OBJECT_RUNNABLE,
    DESTORY_BULLET,
    PLAY_READY,
    PLAY_START,
    PLAY_PAUSE,
    PLAY_RESUME,
    PLAYER_ATTACKED,
    CHANGE_WEAPON,
    SHOW_GAME_OVER,
    GAME_OVER,
    ENTER_BOSS,
    SHOW_BOSS_DIALOGUE,
    PLAY_BOSS,
    BOSS_ATTACKED,
    CLEAR_BOSS,
    CLEAR_STAGE,
    PLAYER_DEAD,
    SELECT_ALBUM,
    PREV_ALBUM,
    NEXT_ALBUM,
    CLOSE_SCRIPTING
}

public enum E_SOUND_NAME
{
    NONE = -1,

    // BGM
    BGM_STAGE_01,
    BGM_STAGE_02,
    BGM_STAGE_03,
    BGM_STAGE_04,
    BGM_STAGE_05,
    BGM_TITLE,
    BGM_BOSS,
    BGM_FINAL_BOSS,
    BGM_ENDING,

    //SFX
    SFX_Boss_Explosion,
    SFX_Player_Hit,
    SFX_Player_Itemchange,
    SFX_Player_Weapon,
    SFX_Player_WeaponSS,
}

public enum E_SCENE_INDEX
{
    NONE = -1,
    START,

    TITLE,
    GAME,

    STAGE1,
    STAGE2,
    STAGE3,
    STAGE4,
    STAGE5,
    LOADING,
    DIALOGUE_TEST,
    /// <summary>
    /// MAX is 10, the count of members from START through DIALOGUE_TEST.
    /// </summary>
    MAX
}
