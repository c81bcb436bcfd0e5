/*
 * Sets the sibling CanvasScaler's width/height match from the device screen type as soon as the
 * object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasAdptiveCom : MonoBehaviour
{
    private CanvasScaler scaler;

    void Awake()
    {
        scaler = transform.GetComponent<CanvasScaler>();
        ResetScaler();
    }

    void Start()
    {
    }

    private void ResetScaler()
    {
        // Without a CanvasScaler on this object there is nothing to adjust.
        if (scaler == null)
        {
            return;
        }

        ScreenType _adapType = DeviceUtil.getInst().curScreenType;
        // Normal and 2k screens weight width and height equally, and Pad screens match height
        // fully. Any other type leaves the scaler's current value unchanged.
        if (ScreenType.Screen_Normal == _adapType)
        {
            scaler.matchWidthOrHeight = 0.5f;
        }
        else if (ScreenType.Screen_Pad == _adapType)
        {
           scaler.matchWidthOrHeight = 1f;
        }
        else if (ScreenType.Screen_2k == _adapType)
        {
            scaler.matchWidthOrHeight = 0.5f;
        }
    }

    private void SetCamera(float value)
    {
        Camera.main.orthographicSize = value;
    }


}
