/*
 * Toggles game time between stopped and normal through Time.timeScale; the first call pauses.
 */
using UnityEngine;

public class UIPause : MonoBehaviour {

    private bool pauseOn;

    public void ActivePauseBt()
    {
        if (!pauseOn)
        {
            Time.timeScale = 0;
        }
        else 
        {
            Time.timeScale = 1;
        }
        pauseOn = !pauseOn;
    }


}
