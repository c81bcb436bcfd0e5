/*
 * On start, and only on 2k screens, multiplies the local scale by screen height over width,
 * divided by 1.777.
 */
using UnityEngine;

public class BgScaleAdp : MonoBehaviour
{
    void Start()
    {
        if(DeviceUtil.getInst().curScreenType == ScreenType.Screen_2k)
        {
            float _scale = (float)Screen.height / (float)Screen.width / 1.777f;
            transform.localScale *= _scale;
        }
    }
}
