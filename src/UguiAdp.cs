/*
 * On Pad screens, centers this RectTransform horizontally, stretches it top to bottom, centers its
 * pivot and fixes its width at 1080 units; other screen types are left unchanged.
 */
using UnityEngine;

public class UguiAdp : MonoBehaviour
{
    void Awake()
    {
        if (DeviceUtil.getInst().curScreenType == ScreenType.Screen_Pad)
        {
            RectTransform _rect = gameObject.transform.GetComponent<RectTransform>();
            _rect.anchorMin = new Vector2(0.5f, 0);
            _rect.anchorMax = new Vector2(0.5f, 1);
            _rect.pivot = new Vector2(0.5f, 0.5f);
            _rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1080);
        }
    }

    void Start()
    {
    }
}
