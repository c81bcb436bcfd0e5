/*
 * Subscription popup opened by SubscriptionUI.openSubscriptionUI. Closing destroys it. Buying runs
 * IAP product 0, and on success it notifies subscriptionUI and destroys itself. Two buttons open
 * external pages. If the receipt already shows a subscription, the buy button is relabelled. Ads
 * are removed while the panel is open, and OnDisable restores the banner.
 */
using UnityEngine.Purchasing;

namespace UnityEngine.UI.Extensions
{
    public class SubscriptionPanel : BaseUI
    {
        public Button closeBtn;
        public Button buyBtn;
        public Button privacyPolicyBtn;
        public Button termsofuseBtn;

        void Start()
        {
            closeBtn.onClick.AddListener(() =>
            {
                PlatformHelper.getInst().GADesignEvent("Subscribe_Click", 0);
                Destroy(gameObject);
            });
            buyBtn.onClick.AddListener(() =>
            {
				PlatformHelper.getInst().GADesignEvent("Subscribe_Click", 1);
                // State 1 is a successful purchase; only then is SubscriptionUI told, which stores
                // the subscription and removes ads.
                PlatformHelper.getInst().purchaser.DoIapPurchase(0, delegate (int state) 
                {
                    if (state == 1)
                    {
						PlatformHelper.getInst().GADesignEvent("Subscribe_Pay", 1);
                        GameUIMgr.getInst().subscriptionUI.subscriptionSussess();
                        Destroy(gameObject);
                    }
                    else
                    {
                        PlatformHelper.getInst().GADesignEvent("Subscribe_Pay", 0);
                    }

        			PlatformHelper.getInst().faceBookEvent("{\"type\":purchase,\"price\":" + 7.99 + ",\"status\":" + state + "}");
       			});
            });

            privacyPolicyBtn.onClick.AddListener(() =>
            {
                Application.OpenURL("https://docs.example/privacy-policy");
            });
            termsofuseBtn.onClick.AddListener(() =>
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
            });

            // Both the receipt's presence and its subscribed flag are checked, so a missing
            // receipt keeps the default labels.
            if (PlatformHelper.getInst().purchaser.receiptInfor != null && PlatformHelper.getInst().purchaser.receiptInfor.isSubscribed() == Result.True)
            {
                buyBtn.transform.Find("buyText1").GetComponent<Text>().text = "Recover";
                buyBtn.transform.Find("buyText2").GetComponent<Text>().text = "$7.99 per months";
            }

            SDKSupervisorDemo._ins.RemoveADS();
        }

        public override void OnDisable()
        {
            base.OnDisable();
            // Unity's object-to-bool check skips the banner call when the helper instance no
            // longer exists.
            if (PlatformHelper.getInst())
                PlatformHelper.getInst().showBanner(true);
        }
    }
}
