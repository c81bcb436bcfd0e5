/*
 * Serializable save data. Archive holds player progress and settings, int-keyed EngineInfo and
 * PestInfo dictionaries and a list of EventBuffInfo. Each class has only public fields and an
 * empty constructor, so a serializer can create it and fill it.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Archive
{
    /// <summary>
    /// Gold and needExp are stored as text defaulting to "0", so readers must parse them.
    /// </summary>
    public string gold = "0";
    public int level = 1;
    public string needExp = "0";
    public int useBuffNum = 0;
    public int loginNum = 0;
    public long lastOffLineTime;
    public float lvOnlineTime = 0;

    /// <summary>
    /// These collections have no initializer and are null on a new Archive until assigned.
    /// </summary>
    public Dictionary<int, EngineInfo> engineDic;
    public Dictionary<int, PestInfo> pestDic;//珍稀工程师
    public List<EventBuffInfo> buffLst;
    public int guideIndex;

    public bool subscriptionState = false;
    public bool secretAgree = false; //隐私协议
    /// <summary>
    /// Starts empty, whereas the other string fields without an initializer start as null.
    /// </summary>
    public string vipAccelerateTime = string.Empty;
    public int virusAccelerateNum = 0;
    public int productivityAccelerateNum = 0;
    public int mysteriousGiftNum = 0;
    public int globalSellScale = 100;
    public int superAccelerateNum = 0;
    public int mysteriousStatueNum = 0;

    public bool isEvaluate = false;  //是否评价
    public int rejectEvaluateNum = 0;  //拒绝评价的次数
    public string birthDay;   //生日
    public bool isRemoveAds;  //是否去广告
    public string preLoginDay;  //上次登录日期
    public int loginDay;     //登录累计天数
    public string preAutoOpenEvaluateTime;   //触发完悬浮计时器后面普通登录第一次自动打开的时间

    public bool unlockBottomBuffEventBtn;  //解锁Buff悬浮按钮

    public Archive()
    {
    }
}

[Serializable]
public class EngineInfo
{
    public int id;
    public int lv;
    public int earnLv;
    public int productivityLv;
    public int beltLv;
    public int state = 0;
    public int unlockAdsNum;
    public int unlockLv = 0;
    public int rebirthLv = 0;

    public EngineInfo()
    {
    }
}

[Serializable]
public class EventBuffInfo
{
    public gameEventType type;
    public int times;
    public int totalTime;
    public bool isVip;

    public EventBuffInfo()
    {
    }
}

[Serializable]
public class PestInfo
{
    public int Id;
    public int Fragment;
    public int tempFragment;
    public int level;
    public float earnings;

    public PestInfo()
    {

    }
}
