/*
 * Holds game-wide tuning constants and mutable static state that other classes read and write
 * directly. No Config instance is needed, even though the class derives from MonoBehaviour.
 * Constants are fixed at compile time and cannot be tuned in the Inspector. ScrollMove reads
 * isInShopPanel each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour
{

   

    /// <summary>
    /// These have no initializer, so they start at 0 until some caller assigns them.
    /// </summary>
    public static int CurrentDiamond;
    public static float CurrentProfit;

    public const int consumeItemCreateIce = 6;
    public const int upLvAwardTime = 30;

    #region boost

    /// <summary>
    /// Boost settings are grouped by prefix, with each scale factor placed beside the duration of
    /// the same boost.
    /// </summary>
    public const float virusAccelerate_SpeedScale = 8f;
    public const int virusAccelerate_time = 60;

    public const float productivityAccelerate_speedScale = 620f;
    public const int productivityAccelerate_time = 30;

    public const int mysteriousGift_priceScale = 6;
    public const int mysteriousGift_time = 60;

    public const float superAccelerate_productScale = 650f;
    public const float superAccelerate_speedScale = 8f;
    public const int superAccelerate_time = 40;
    public const int supperAccelerate_PriceScale = 3;

    public const float beltSpeed = 7f;
    public const float gearSpeed = 7f;

    public const float createIceSpeed = 2f;
    public const float bottomMoveSpeed = 10f;

    #endregion

    public const int mysteriousStatue_awardTime = 250;

    public const int bottomAds_priceScale = 2;

    public const int offlineEarnSecond = 60;
    public const int startSubscriptionLoginNum = 10000;
    public const int startEvaluateTime = 120;

    public const float slowDownSpeedTime = 1.82f;
    public const float aniAddSpeed = 3f;
    public const int maxNumItem = 20;
    /// <summary>
    /// While this is true, ScrollMove.Update returns before reading any input, so the camera
    /// neither drags nor coasts.
    /// </summary>
    public static bool isInShopPanel;

    public const int supperCreamPriceScale = 6;

    public static UiDashboardInfo dashboardInfo;
    public static List<UiDashboardInfo> dashboardJSONDataList = new List<UiDashboardInfo>();

    /// <summary>
    /// 评论官方链接
    /// </summary>
    public const string URL_evaluate = "https://play.google.com/store/apps/details?id=com.example.factorygame";

    /// <summary>
    /// 隐私政策链接
    /// </summary>
    public const string URL_privacy = "https://docs.google.com/document/d/PRIVACY_DOCUMENT_ID/edit?usp=sharing";

    /// <summary>
    /// 用户协议链接
    /// </summary>
    public const string URL_termsofuse = "https://docs.google.com/document/d/TERMS_DOCUMENT_ID/edit?usp=sharing";

    /// <summary>
    /// Whether the new player gift was bought
    /// </summary>
    public static bool isBuyNewplayerGift = false;

    /// <summary>
    /// 是否购买了增益包1
    /// </summary>
    public static bool isBuyBoostProfit1 = false;

    /// <summary>
    /// 是否购买了增益包2
    /// </summary>
    public static bool isBuyBoostProfit2 = false;

    /// <summary>
    /// 是否购买了增益包3
    /// </summary>
    public static bool isBuyBoostProfit3 = false;
    /// <summary>
    /// It starts true, so a fresh run counts as being in the guide until something sets it false.
    /// </summary>
    public static bool isInGuide = true;
    /// <summary>
    /// These lists start empty rather than null, so callers can Add to them or iterate them at
    /// once; dashboardInfo and shopGiftAwardList start null instead.
    /// </summary>
    public static List<ShopBonusAndBoostAndDiamondInfo> BonusInfo = new List<ShopBonusAndBoostAndDiamondInfo>();
    public static List<ShopBonusAndBoostAndDiamondInfo> BoostInfo = new List<ShopBonusAndBoostAndDiamondInfo>();
    public static List<ShopBonusAndBoostAndDiamondInfo> DiamondInfo = new List<ShopBonusAndBoostAndDiamondInfo>();
    public static List<ShopBonusWeight> BonusWeightInfo = new List<ShopBonusWeight>();
    /// <summary>
    /// Both dictionaries are keyed by string. Dictionary.Add throws on a duplicate key and the
    /// indexer throws on a missing one, so reads need TryGetValue or ContainsKey.
    /// </summary>
    public static Dictionary<string, Sprite> MySpriteAltasDic = new Dictionary<string, Sprite>();
    public static Dictionary<string, int> _AllBuff = new Dictionary<string, int>();
    public static ShopGiftAwardInfo shopGiftAwardList ;
}
