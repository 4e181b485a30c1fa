/*
 * Declares enums for weapon grades, UI screens, enemy appearance positions relative to the camera,
 * effect kinds and album unlock conditions.
 */
using UnityEngine;

public enum E_WEAPON_TYPE
{
    /// <summary>
    /// Grades run from C at 0 up to SS at 4; WEAPON_TYPE_None is 5, placed last rather than at -1.
    /// </summary>
    WEAPON_TYPE_C,
    WEAPON_TYPE_B,
    WEAPON_TYPE_A,
    WEAPON_TYPE_S,
    WEAPON_TYPE_SS,
    WEAPON_TYPE_None
}
public enum E_UI_TYPE
{
    NONE = -1,
    UI_START_SCENE,
    UI_TITLE_SCENE,
    UI_TITLE_MENU,
    UI_MAIN_MENU,
    UI_OPTION,
    UI_SCRIPTING,
    UI_DIALOGUE,
    UI_GAME_SCENE,
    UI_GAME_OVER,
    UI_MAIN_ALBUM,
    UI_ALBUM,
    UI_LOADING_SCENE,

    PROTECTOR,
    /// <summary>
    /// MAX is 13, one past PROTECTOR, counting every member from UI_START_SCENE on.
    /// </summary>
    MAX
}
public enum E_ENEMY_APPEAR_TYPE
{
    CAMERA_AT_CENTER,
    CAMERA_AT_TOP,
    CAMERA_AT_BOTTOM
}
public enum E_FX_TYPE
{
    NONE = -1,
    ATTACKED,
    DEAD,
    PLAYER_BOOM_WAITING,
    PLAYER_BOOM,
    BOSS_OBJ_EXPLOSION
}

public enum E_ALBUM_CONDITION_TYPE
{
    NONE = -1,
    CLEAR_STAGE1,
    CLEAR_STAGE2,
    CLEAR_STAGE3,
    CLEAR_STAGE4,
    CLEAR_STAGE5,
    CLEAR_ALL_STAGE,
    GAME_OVER
}
