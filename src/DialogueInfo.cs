/*
 * Declares speaker sides and dialogue occasions, each with NONE at -1 so the first real member is
 * 0.
 */
using UnityEngine;


public enum E_DIRECTION
{
    NONE = -1,
    LEFT,
    RIGHT
}

public enum E_DIALOGUE_TYPE
{
    NONE = -1,
    PROLOGUE,
    ENTER_STAGE,
    ENTER_BOSS,
    BOSS_HP_70,
    BOSS_HP_30,
    CLEAR_BOSS,
    ENDING,
    PLAYER_DEAD
}
