/*
 * Enumerates bullet targeting modes and eight compass directions.
 */
using UnityEngine;


public enum E_BULLET_TARGETTYPE
{
    None,
    Direction,
    PlayerObject,
    Position,
    Rot360
}

public enum E_BULLET_DIRECTION
{
    /// <summary>
    /// Counterclockwise from north: N is 0 and NE is 7.
    /// </summary>
    N,
    NW,
    W,
    SW,
    S,
    SE,
    E,
    NE
}
