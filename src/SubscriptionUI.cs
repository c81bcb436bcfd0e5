/*
 * Controls the subscription entry buttons and keeps the local subscription flag in line with the
 * store receipt. Start hides both buttons, wires their clicks, applies the saved state and
 * subscribes to the purchaser's auto-renew callback. setSubscriptionAward does the switching: it
 * stores the flag, shows the daily VIP button, removes or restores ads, closes the panel, and can
 * raise subscriptionEvent.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class SubscriptionUI : MonoBehaviour
{
    public Transform openBtn;//打开
    public Transform vipBtn;//vip加速
    Transform subscriptionPanelClone;

    void Start()
    {

        vipBtn.gameObject.SetActive(false);
        openBtn.gameObject.SetActive(false);
        openBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
			PlatformHelper.getInst().GADesignEvent("Subscribe_PlayerCall");
            openSubscriptionUI();
        });
        vipBtn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            // Recording today's date stops setSubscriptionAward from showing the VIP button again
            // the same day; the boost lasts 60.
            vipBtn.gameObject.SetActive(false);
            GameMgr.getInst().vipAccelerateTime = GameDataUtils.getCurDayString();
            GameMgr.getInst().addBuffNum(gameEventType.superAccelerate);
            GameUIMgr.getInst().eventUI.setSuperAccelerate(60f);
        });
        if (GameMgr.getInst().subscriptionState)
        {
            setSubscriptionAward(true, false);
        }
        else
        {
            setSubscriptionBtn();
        }
        // Registering first lets a receipt that arrives later trigger the check; the direct call
        // handles a receipt that is already there.
        PlatformHelper.getInst().purchaser.autoRenewingFinish += subscriptionInitFinish;
        if (PlatformHelper.getInst().purchaser.receiptInfor != null)
        {
            subscriptionInitFinish();
        }
    }

    /// <summary>
    /// 服务器订阅查询接口回调
    /// </summary>
    public void subscriptionInitFinish()
    {
        Debug.Log(" sevice subscription init back!!!!!");
        // Acts only on a mismatch: auto-renewing while unsubscribed locally turns the subscription
        // on, and the reverse turns it off. With no receipt, a local subscription is turned off.
        if (PlatformHelper.getInst().purchaser.receiptInfor != null)
        {
            bool state = (PlatformHelper.getInst().purchaser.receiptInfor.isAutoRenewing() == Result.True);//自动续费
            if (state && !GameMgr.getInst().subscriptionState)
            {//自动续费状态,本地订阅
                setSubscriptionAward(true, true);
            }
            else if (!state && GameMgr.getInst().subscriptionState)
            {//服务器取消订阅
                setSubscriptionAward(false, true);
            }
        }
        else if (GameMgr.getInst().subscriptionState)
        {
            setSubscriptionAward(false, true);
        }
    }

    /// <summary>
    /// 本地购买订阅会回调
    /// </summary>
    public void subscriptionSussess()
    {
        setSubscriptionAward(true, true);
    }

    public bool vipSupperBtnActive()
    {
        return vipBtn.gameObject.activeSelf;
    }

    public void showHide(bool b)
    {
        if (b)
        {
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Play();
        }
        else
        {
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Stop();
            openBtn.Find("openBtn_glow").GetComponent<ParticleSystem>().Clear();

        }
    }

    public void openSubscriptionUI()
    {
        Transform pre = Resources.Load<Transform>("Prefabs/UI/subscriptionPanel");
        subscriptionPanelClone = Instantiate<Transform>(pre);
        subscriptionPanelClone.SetParent(transform, false);

    }

    /// <summary>
    /// A destroyed Unity object compares equal to null, so this returns false once the panel has
    /// been destroyed.
    /// </summary>
    public bool subscriptionPanelActive()
    {
        if (subscriptionPanelClone != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void setSubscriptionAward(bool state, bool sendEvent = false)
    {

        GameMgr.getInst().subscriptionState = state;
        if (state)
        {
            // The VIP button appears only if the boost has not been used on the current day.
            vipBtn.gameObject.SetActive(GameMgr.getInst().vipAccelerateTime != GameDataUtils.getCurDayString());
            openBtn.gameObject.SetActive(false);
            SDKSupervisorDemo._ins.RemoveADS();
            if (subscriptionPanelClone != null)
            {
                Destroy(subscriptionPanelClone.gameObject);
            }
        }
        else
        {
            vipBtn.gameObject.SetActive(false);
            setSubscriptionBtn();
            PlatformHelper.getInst().showBanner(true);
        }
        if (GameMgr.getInst().subscriptionEvent != null && sendEvent)
        {
            GameMgr.getInst().subscriptionEvent();
        }
    }

    public void setSubscriptionBtn()
    {
        openBtn.gameObject.SetActive(false);
    }
}
