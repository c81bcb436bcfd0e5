/*
 * Moves the main camera up and down as a ScrollRect scrolls: each scroll change maps the content's
 * y offset to a camera height.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropCameraScroll : UIBehaviour
{
    private ScrollRect scrollRect;
    /// <summary>
    /// 相机滑动最大高度
    /// </summary>
    private float MaxTop = 97f;
    
    /// <summary>
    /// 滑动条滑动最小距离
    /// </summary>
    float tempMin;
    float tempMax;
    float D_value;

    float NormalTop;
    float D_value_top;
    
    Camera mainCamera;

    Vector3 _caneraVec = new Vector3(0,0,0);

    protected override void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(OnScrolled);
        tempMax = Screen.height;
        tempMin = 24542f;
        D_value = tempMin;
        // NormalTop keeps its default 0 here, so this gives 97.
        D_value_top = MaxTop - NormalTop;
        
        mainCamera = Camera.main;

    }

    void OnScrolled(Vector2 pos)
    {
        float  d = scrollRect.content.anchoredPosition.y/D_value;
        float tmp =  (D_value_top)*d;
        // Height is D_value_top × (1 − d²) + NormalTop: d = 0.5 gives 72.75, while x and z stay 0.
        _caneraVec.y = D_value_top - tmp*d+NormalTop;
        mainCamera.transform.position = _caneraVec;
    }
}
