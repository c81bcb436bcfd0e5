/*
 * Remembers the anchored position at Awake; reset puts the tip back there and reactivates it, so a
 * moved or hidden tip can be shown again.
 */
using UnityEngine;

public class TipObject : MonoBehaviour {

    private Vector2 oriPos;
    private RectTransform rectTransform;
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        oriPos = rectTransform.anchoredPosition;
    }

    public void reset()
    {
        rectTransform.anchoredPosition = oriPos;
        gameObject.SetActive(true);
    }
}
