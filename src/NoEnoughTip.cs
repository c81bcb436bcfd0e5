/*
 * Shows a short tip. OnShow moves the panel on screen, plays its animation and sets the text, then
 * after TipTimer seconds moves it far off screen instead of deactivating it.
 */
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;

public class NoEnoughTip : MonoBehaviour {
    private Text TipText;
    private Animation TipAnimation;
    public float TipTimer = 1;
    
    void Awake() {
        TipText = transform.Find("Text").GetComponent<Text>();
        TipAnimation = GetComponent<Animation>();
    }

    /// <summary> 钻石不足提示 </summary>                           
    public void OnShow() {
        // Repeated calls are ignored while the animation runs.
        if (TipAnimation.isPlaying)
            return;
        transform.localPosition = Vector2.up * -830;
        TipAnimation.Play();
        TipText.text = GameDataMgr.getInst().getLanguageTxt(147);
        GameMgr.getInst().mLogicScheduler.Schedule(() =>
        {
            transform.localPosition = Vector2.up * -5000;
        }, TipTimer, string.Empty);
    }
}
