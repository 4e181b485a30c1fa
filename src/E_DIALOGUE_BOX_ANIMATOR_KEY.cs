/*
 * Keys for dialogue box animator transitions; NONE is -1 and TO_IDLE is pinned to 0.
 */
using UnityEngine;


public enum E_DIALOGUE_BOX_ANIMATOR_KEY{
    NONE  = -1,
    TO_IDLE = 0,   
    TO_OPEN ,
    TO_CLOSE
}
