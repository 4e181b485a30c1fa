/*
 * Keys for dialogue image slides between the left, right and center positions, with NONE at -1.
 */
using UnityEngine;


public enum E_DIALOGUE_IMAGE_ANIMATOR_KEY
{
    NONE = -1,
    TO_IDLE = 0,
    LEFT_TO_CENTER,
    RIGHT_TO_CENTER,
    CENTER_TO_LEFT,
    CENTER_TO_RIGHT
}
