/*
 * Forwards parameterless calls to optional Callback delegates: one general hook and five numbered
 * coin hooks. Each handler calls its own delegate only when one is assigned.
 * GatherAnimationController sets coin hook N only on element N-1 of its coinCopy array, so on any
 * other element that hook stays empty.
 */
using UnityEngine;
using CommonWorkFlow;

/// <summary>
/// 动画事件管理类
/// </summary>
public class AnimationManager : MonoBehaviour
{
    public Animation _animation;
    public Callback _callback;
    public Callback _callCoinback1;
    public Callback _callCoinback2;
    public Callback _callCoinback3;
    public Callback _callCoinback4;
    public Callback _callCoinback5;

    private void AnimationCallBack() {
		// With no delegate assigned, the call does nothing.
		if (_callback != null) {
			_callback ();
		}
	}

    private void AnimationCoinCallBack1() {
        if (_callCoinback1 != null) {
            _callCoinback1();
        }
    }

    private void AnimationCoinCallBack2() {
        if (_callCoinback2 != null) {
            _callCoinback2();
        }
    }

    private void AnimationCoinCallBack3()
    {
        if (_callCoinback3 != null)
        {
            _callCoinback3();
        }
    }

    private void AnimationCoinCallBack4()
    {
        if (_callCoinback4 != null)
        {
            _callCoinback4();
        }
    }

    private void AnimationCoinCallBack5()
    {
        if (_callCoinback5 != null)
        {
            _callCoinback5();
        }
    }
}
