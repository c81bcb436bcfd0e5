/*
 * Runs a coin-gather effect. PlayAnimation shows the glow particle for its duration, starts each
 * coinCopy clip and wires the first five coin hooks. A firing hook tweens a fixed group of
 * coinCopyObj transforms to the end position. Each finished tween calls finishCallBack and then
 * moves its transform to (4000,4000,4000), so the callback runs once per coin.
 */
using UnityEngine;
using DG.Tweening;
using CommonWorkFlow;

public class GatherAnimationController : MonoBehaviour
{
    public AnimationManager[] coinCopy;
    public RectTransform[] coinCopyObj;
    Callback finishCallBack;
    private ParticleSystem particle;
    private int _callbackType;

    private void Awake() {
        // Find returns null without a child named glow, and the GetComponent call then throws.
        particle = transform.Find("glow").GetComponent<ParticleSystem>();
        particle.transform.localPosition = Vector2.one * 5000;
    }

    public void PlayAnimation(Vector2 EndPos, int AnimationType = 0, Callback _callBack = null)
    {
        particle.transform.localPosition = Vector2.zero;
        particle.Play();
        // After the particle's main duration, it is stopped and parked again.
        GameMgr.getInst().mLogicScheduler.Schedule(() =>
        {
            particle.Stop();
            particle.transform.localPosition = Vector2.one * 5000;
        }, particle.main.duration, string.Empty);

        // This field is shared by all tweens, so a new PlayAnimation replaces the callback that
        // pending tweens will call.
        finishCallBack = _callBack;
        for (int i = 0; i < coinCopy.Length; i++)
        {
            // Element 0 plays bankonte_ani, and element i plays bankonte_ani_i, for example
            // bankonte_ani_2 for element 2.
            if (i == 0)
            {
                coinCopy[i]._animation.Play("bankonte_ani");
            }
            else
            {
                coinCopy[i]._animation.Play("bankonte_ani_" + i);
            }
        }
        AnimationCallBack(EndPos, AnimationType);
    }

    /// <summary>
    /// 显示动画
    /// </summary>
    /// <param name="EndPos">结束位置</param>
    /// <param name="callBackType">返回动画类型</param>
    private void ShowCoinAnimation(Vector2 EndPos, int callBackType)
    {
        _callbackType = callBackType;
        switch (callBackType)
        {
            // Types 0 and 1 move three coins each, 2 moves one, 3 moves two, and 4 moves three in
            // 0.2 s. Other values move nothing, and coinCopyObj needs at least 12 entries.
            case 0:
                MyAnimation(coinCopyObj[0], EndPos, 0.4f);
                MyAnimation(coinCopyObj[1], EndPos, 0.4f);
                MyAnimation(coinCopyObj[2], EndPos, 0.4f);
                break;
            case 1:
                MyAnimation(coinCopyObj[3], EndPos, 0.4f);
                MyAnimation(coinCopyObj[4], EndPos, 0.4f);
                MyAnimation(coinCopyObj[5], EndPos, 0.4f);
                break;
            case 2:
                MyAnimation(coinCopyObj[6], EndPos, 0.4f);
                break;
            case 3:
                MyAnimation(coinCopyObj[7], EndPos, 0.4f);
                MyAnimation(coinCopyObj[8], EndPos, 0.4f);
                break;
            case 4:
                MyAnimation(coinCopyObj[9], EndPos, 0.2f);
                MyAnimation(coinCopyObj[10], EndPos, 0.2f);
                MyAnimation(coinCopyObj[11], EndPos, 0.2f);
                break;
        }
    }

    /// <summary>
    /// 移动动画
    /// </summary>
    private void MyAnimation(RectTransform _bezier, Vector3 EndPos, float detl = 0.3f)
    {
        // The InCubic ease accelerates toward EndPos. A Vector2 argument gives z = 0.
        DOTween.To(() => { return _bezier.position; }, x => { _bezier.position = x; }, EndPos, detl).SetEase(Ease.InCubic).OnComplete(
           () =>
           {
               if (finishCallBack != null)
               {
                   finishCallBack();
               }
               // The reset runs after the callback, so the callback sees the coin at its end
               // position.
               _bezier.position = Vector3.one * 4000;
           });
    }

    /// <summary>
    /// 回调事件  （嵌套回调）
    /// </summary>
    private void AnimationCallBack(Vector2 EndPos, int AnimationType) {
        // Each lambda captures this call's EndPos, and coinCopy needs at least five elements.
        coinCopy[0]._callCoinback1 = () =>
        {
            ShowCoinAnimation(EndPos, 0);
        };
        coinCopy[1]._callCoinback2 = () =>
        {
            ShowCoinAnimation(EndPos, 1);
        };
        coinCopy[2]._callCoinback3 = () =>
        {
            ShowCoinAnimation(EndPos, 2);
        };
        coinCopy[3]._callCoinback4 = () =>
        {
            ShowCoinAnimation(EndPos, 3);
        };
        coinCopy[4]._callCoinback5 = () =>
        {
            ShowCoinAnimation(EndPos, 4);
        };
    }
}
