using UnityEngine;

public class InGameCameraCtr : MonoBehaviour
{
    public Camera curCamera;

    // Use this for initialization
    void Awake()
    {
        curCamera = gameObject.GetComponent<Camera>();
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Shakes the camera's position by up to inVecPower on each axis for inTime seconds using
    /// iTween.
    /// </summary>
    public void DoShake(Vector3 inVecPower, float inTime)
    {
        iTween.ShakePosition(gameObject, inVecPower, inTime);
    }
}
