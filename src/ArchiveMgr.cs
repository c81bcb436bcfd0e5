/*
 * Keeps the player's progress in two stores: a binary file under Application.persistentDataPath
 * holding the Archive object, and JSON strings in PlayerPrefs for currency, purchases, dashboard,
 * guide flag and buffs, which are mirrored in static Config fields. Two read-only JSON tables in
 * Resources fill further Config lists. Awake registers the instance, fills the shop sprite
 * dictionary and runs LoadGame, and SaveGame runs on pause and on quit. The loaders must run
 * before the savers, because the savers read Config values and dictionary keys that the loaders
 * create. BinarySaver writes and reads the file, and ArchiveBinder limits which types the reader
 * may create.
 */
using SimpleJson;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 存档类
/// 
/// 存档为单例模式
/// 
/// 在游戏正常运行的时候，游戏生成的存档被直接存储在curArchive中（游戏进度就是通过修改curArchive实现的）。
/// 
/// </summary>
public class ArchiveMgr : MonoBehaviour
{
    //地图存档目录
    [HideInInspector]
    public Archive curArchive;

    /// <summary>
    /// When set, ReadArchive ignores an existing save file and starts a new archive, which also
    /// deletes every PlayerPrefs key.
    /// </summary>
    public bool clearSave;  //清空进度，编辑模式可用

    /// <summary>
    /// Takes priority over clearSave and the save file: ReadArchive then builds a fixed archive in
    /// memory and never reads the file.
    /// </summary>
    public bool isTest;     //编辑模式，进入游戏后进入测试模式
    public bool isNewFunction; //编辑模式下，用于防止启用屏蔽功能


    /// <summary>
    /// Set in Awake; getInst returns null until an ArchiveMgr has woken, and a later ArchiveMgr's
    /// Awake replaces it.
    /// </summary>
    private static ArchiveMgr instance;

    /// <summary>
    /// Both limits default to 24 * 3600 = 86400 seconds, one day.
    /// </summary>
    public int pestOfflineLimiteTime = 24 * 3600;
    public int MoneyOfflineLimiteTime = 24 * 3600;

    BinarySaver BS = new BinarySaver();
    /// <summary>
    /// SaveArchive and ReadArchive both append this name to Application.persistentDataPath, so
    /// changing it leaves an existing save unreachable.
    /// </summary>
    string ArchiveName = "AAAA";    //archives name

    ShopBonusAndBoostAndDiamondInfo bonusInfo = new ShopBonusAndBoostAndDiamondInfo();
    /// <summary>
    /// 获取实例
    /// </summary>
    /// <returns></returns>
    public static ArchiveMgr getInst()
    {
        return instance;
    }

    private void Awake()
    {
        // Keeps this object, and with it curArchive and the pause and quit save hooks, alive
        // across scene loads.
        DontDestroyOnLoad(this.gameObject);
        instance = this;
        ResourceLoadSprite();
        LoadGame();
    }

    /// <summary>
    /// 保存所有
    /// </summary>
    public void SaveGame()
    {
        // The three PlayerPrefs records are written first and the archive file last; outside the
        // "game" scene SaveArchive writes nothing, so only the PlayerPrefs part is saved there.
        SaveUserData();
        SaveDashboardInfo();
        SaveAllBuff();
        SaveArchive(); //保存工厂数据
    }

    /// <summary>
    /// 读取所有
    /// </summary>
    public void LoadGame()
    {
        // ReadArchive runs last, after the PlayerPrefs loaders have already filled Config.
        LoadUserData();
        LoadAllBuff();
        LoadDashboardJson();
        LoadDashboardInfo();
        LoadShopInfo();
        ReadArchive();    //读取工厂数据
    }

    public void ResourceLoadSprite()
    {
        // The dictionary is replaced on every call, so a repeat call starts from an empty one.
        Config.MySpriteAltasDic = new Dictionary<string, Sprite>();

        // Loads Shop_Item0 through Shop_Item12, thirteen sprites, then four single ones; a missing
        // sprite is logged and skipped.
        for (int i = 0; i < 13; i++)
        {
            LoadShopSprite("Shop_Item" + i);
        }
        LoadShopSprite("Shop_Icon1");
        LoadShopSprite("ADS");
        LoadShopSprite("anniu");
        LoadShopSprite("anniu2");
    }

    private void LoadShopSprite(string pathName)
    {
        Sprite sp = Resources.Load<Sprite>("picture/Shop/" + pathName);
        if (sp == null)
        {
            Debug.LogError("加载图集不存在" + pathName);
            return;
        }
        // The key is the sprite's own name, not its path; Dictionary.Add throws on a duplicate
        // name, which would stop the remaining loads in ResourceLoadSprite.
        Config.MySpriteAltasDic.Add(sp.name, sp);
    }

    #region 地图存档
    /// <summary>
    /// 存储json
    /// </summary>
    void SaveByJson()
    {

    }

    /// <summary>
    /// 读取json
    /// </summary>
    void LoadByJson()
    {

    }

    /// <summary>
    /// 保存当前存档
    /// </summary>
    public void SaveArchive()
    {
        // Same path as ReadArchive; SerializeObject opens it with FileMode.Create, so each save
        // replaces the whole file.
        string path = Application.persistentDataPath + "/" + ArchiveName;
        if (curArchive != null)
        {
            // Pausing or quitting in any other scene leaves the previous file unchanged.
            if (SceneManager.GetActiveScene().name == "game")
            {
                // curArchive is passed to GameMgr.save before it is written, so whatever that call
                // changes in the archive goes into the file.
                GameMgr.getInst().save(curArchive);
                BS.SerializeObject(curArchive, path);
            }
        }
    }

    /// <summary>
    /// 读取存档，初始化curArchive
    /// 当存档文件不存在或是进入新游戏时，重新生成curArchive
    /// </summary>
    /// <returns></returns>
    public Archive ReadArchive()
    {
        string path = Application.persistentDataPath + "/" + ArchiveName;
        Debug.Log("save path:" + path);

        // The test archive lives only in memory at this point; a SaveGame in the "game" scene
        // would still write it to the save file.
        if (isTest) //测试
        {
            curArchive = new Archive();
            curArchive.level = 30;
            curArchive.gold = "156185611253541321161815435163541354397565960";
            curArchive.needExp = "0";
            curArchive.loginNum = 9;
            curArchive.lastOffLineTime = GameDataUtils.getCurTicks();
            curArchive.lvOnlineTime = 0;
            curArchive.subscriptionState = false;
            curArchive.birthDay = GameDataUtils.getCurDayString();
            curArchive.engineDic = new Dictionary<int, EngineInfo>();
            // Forty engines with ids 1 to 40, where each key equals its id, all at level 100 and
            // unlocked.
            for (int i = 0; i < 40; i++)
            {
                EngineInfo eg = new EngineInfo();
                eg.id = i + 1;
                eg.lv = 100;
                eg.state = BeltState.unlock;
                curArchive.engineDic.Add(i + 1, eg);
            }
            curArchive.buffLst = new List<EventBuffInfo>();
            curArchive.guideIndex = 10;
        }
        else
        {
            
            // With clearSave set, a present file is treated as if it were absent, which leads to
            // the new archive below.
            if (BS.hasFile(path) && !clearSave)
            {
                // This is null if the file is damaged or its root object is not exactly an
                // Archive; a new archive is then made below.
                curArchive = BS.DeserializeObject(path);
                if (curArchive != null)
                {
                    return curArchive;
                }
            }

            //文件不存在
            curArchive = new Archive();

            // A new archive also clears every PlayerPrefs key, including the UserData,
            // DashboardInfo, isInGuide and AllBuff records.
            PlayerPrefs.DeleteAll();
            // birthDay is set to today's day string when the archive is created, and isNewPlayer
            // compares against it.
            if (curArchive.birthDay == null)
            {
                curArchive.birthDay = GameDataUtils.getCurDayString();
            }
        }

        return curArchive;
    }

    public bool isNewPlayer()
    {
        // True only while the current day string equals the creation day, so a player counts as
        // new for the rest of that day; curArchive must already be set, which ReadArchive in Awake
        // ensures.
        if (curArchive.birthDay == GameDataUtils.getCurDayString())
        {
            return true;
        }
        return false;
    }

    #endregion

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // A pause runs the same steps as a quit: the platform hook, then a full save.
            PlatformHelper.getInst().applicationQuit();
            SaveGame();
        }
        else
        {
            // On resume, offline time is computed and the offline earnings are shown only when the
            // game UI instance exists and no ad is playing.
            if (GameUIMgr.getInst() && !SDKSupervisorDemo._ins.ADSPlaying)
            {
                
                GameMgr.getInst().setOfflineSecond();
                GameUIMgr.getInst().showOfflineEarn(false);
            }
           
        }
    }

    private void OnApplicationQuit()
    {

        Debug.Log(">>>>>>>>>>>>>>>Archive Quit:");
        // If the app is paused and then quits, both handlers can run, so the save is written
        // twice.
        PlatformHelper.getInst().applicationQuit();
        SaveGame();
    }

    void LoadDashboardJson()
    {
        // A missing asset or a missing Dashboard array throws here, which aborts the rest of
        // LoadGame, including ReadArchive.
        TextAsset JSONData = Resources.Load<TextAsset>("Config/DashboardJson");
        var obj = SimpleJson.SimpleJson.DeserializeObject(JSONData.text) as JsonObject;
        Config.dashboardJSONDataList = new List<UiDashboardInfo>();
        UiDashboardInfo m_UiDashboardInfo;
        var jsonDataArr = obj.GetJsonArray("Dashboard");
        for (int i = 0; i < jsonDataArr.Count; i++)
        {
            m_UiDashboardInfo = new UiDashboardInfo();
            JsonObject data = jsonDataArr[i] as JsonObject;
            m_UiDashboardInfo.duration = data.GetInt("Duration");
            m_UiDashboardInfo.multiple = data.GetFloat("Multiple");
            // mlevel is the entry's index, so the first entry is level 0 and each level matches
            // its list position.
            m_UiDashboardInfo.mlevel = i;
            Config.dashboardJSONDataList.Add(m_UiDashboardInfo);
        }

    }

    void LoadDashboardInfo()
    {
        Config.dashboardInfo = new UiDashboardInfo();
        // PlayerPrefs.GetString returns an empty string for an absent key, so the empty check
        // detects a first run; Config.dashboardInfo then stays a default UiDashboardInfo.
        if (PlayerPrefs.GetString("DashboardInfo") != null && !PlayerPrefs.GetString("DashboardInfo").Equals(string.Empty))
        {
            var dashboardInfoObj = SimpleJson.SimpleJson.DeserializeObject(PlayerPrefs.GetString("DashboardInfo")) as JsonObject;
            // The keys match those SaveDashboardInfo writes, including the lower-case mlevel.
            Config.dashboardInfo = new UiDashboardInfo()
            {
                duration = dashboardInfoObj.GetInt("Duration"),
                multiple = dashboardInfoObj.GetFloat("Multiple"),
                mlevel = dashboardInfoObj.GetInt("mlevel")
            };
        }
        if (PlayerPrefs.GetString("isInGuide") != null && !PlayerPrefs.GetString("isInGuide").Equals(string.Empty))
        {
            var isInGuide = SimpleJson.SimpleJson.DeserializeObject(PlayerPrefs.GetString("isInGuide")) as JsonObject;
            Config.isInGuide = isInGuide.GetBoolean("isInGuide");
        }
        else
        {
            // With no stored flag, the guide is treated as active.
            Config.isInGuide = true;
        }
    }

    void LoadShopInfo()
    {
        TextAsset JSONData = Resources.Load<TextAsset>("Config/ShopInfoJson");

        var obj = SimpleJson.SimpleJson.DeserializeObject(JSONData.text) as JsonObject;
        // All four arrays must be present or nothing is loaded; the Config lists are appended to
        // without being cleared first, so each call adds another full set.
        if (obj.ContainsKey("Bonus") && obj.ContainsKey("Diamond") && obj.ContainsKey("Boost") && obj.ContainsKey("BonusWeight"))
        {
            var BonusJSONData = obj.GetJsonArray("Bonus");
            var DiamondJSONData = obj.GetJsonArray("Diamond");
            var BoostJSONData = obj.GetJsonArray("Boost");
            var BonusWeightJSONData = obj.GetJsonArray("BonusWeight");

            JsonObject data;
            for (int i = 0; i < BonusJSONData.Count; i++)
            {
                data = BonusJSONData[i] as JsonObject;
                LoadShopInfo(data);
                // Entries are added in file order, so an item's index in each list matches its
                // position in the JSON array.
                Config.BonusInfo.Add(bonusInfo);
            }

            for (int i = 0; i < BoostJSONData.Count; i++)
            {
                data = BoostJSONData[i] as JsonObject;
                LoadShopInfo(data);
                Config.BoostInfo.Add(bonusInfo);
            }

            for (int i = 0; i < DiamondJSONData.Count; i++)
            {
                data = DiamondJSONData[i] as JsonObject;
                LoadShopInfo(data);
                Config.DiamondInfo.Add(bonusInfo);
            }

            ShopBonusWeight m_BonusWeight;
            for (int i = 0; i < BonusWeightJSONData.Count; i++)
            {
                m_BonusWeight = new ShopBonusWeight();
                data = BonusWeightJSONData[i] as JsonObject;
                m_BonusWeight.Type = data.GetString("Type");
                m_BonusWeight.Weight1 = data.GetInt("Weight1");
                m_BonusWeight.Weight2 = data.GetInt("Weight2");
                m_BonusWeight.Weight3 = data.GetInt("Weight3");
                m_BonusWeight.AcquireCount = data.GetFloat("AcquireCount");
                Config.BonusWeightInfo.Add(m_BonusWeight);
            }
        }

       
    }

    /// <summary>
    /// Puts a new object in the bonusInfo field rather than returning it. The callers add that
    /// field to the Config lists after each call.
    /// </summary>
    private void LoadShopInfo(JsonObject obj)
    {
        bonusInfo = new ShopBonusAndBoostAndDiamondInfo();
        bonusInfo.CostType = obj.GetString("CostType");
        bonusInfo.Cost = obj.GetFloat("Cost");
        bonusInfo.AcquireType = obj.GetString("AcquireType");
        bonusInfo.AcquireDiamondCount = obj.GetFloat("AcquireDiamondCount");
        bonusInfo.AcquireSkipSpanTime = obj.GetFloat("AcquireSkipSpanTime");
        bonusInfo.AcqureProfitNum = obj.GetFloat("AcqureProfitNum");
        bonusInfo.Icon1 = obj.GetString("Icon1");
        bonusInfo.Icon2 = obj.GetString("Icon2");
        bonusInfo.CostIcon = obj.GetString("CostIcon");
        bonusInfo.TimeCD = obj.GetInt("TimeCD");
    }

    void LoadSprite()
    {
    }

    void LoadAllBuff()
    {
        // The dictionary is always rebuilt with exactly the Bonus and Diamond keys, each set to 0
        // when not stored; SaveAllBuff indexes both keys and depends on this.
        Config._AllBuff = new Dictionary<string, int>();
        if (PlayerPrefs.GetString("AllBuff") != null && !PlayerPrefs.GetString("AllBuff").Equals(string.Empty))
        {
            var BuffObj = SimpleJson.SimpleJson.DeserializeObject(PlayerPrefs.GetString("AllBuff")) as JsonObject;
            if (BuffObj.ContainsKey("Bonus"))
            {
                Config._AllBuff.Add("Bonus", BuffObj.GetInt("Bonus"));
            }
            else
            {
                Config._AllBuff.Add("Bonus", 0);
            }

            if (BuffObj.ContainsKey("Diamond"))
            {
                Config._AllBuff.Add("Diamond", BuffObj.GetInt("Diamond"));
            }
            else
            {
                Config._AllBuff.Add("Diamond", 0);
            }
        }
        else
        {
            Config._AllBuff.Add("Bonus", 0);
            Config._AllBuff.Add("Diamond", 0);
        }


    }

    void LoadUserData()
    {
        // Each field falls back to 0 or false on its own, so a record that lacks some keys still
        // loads the rest.
        if (PlayerPrefs.GetString("UserData") != null && !PlayerPrefs.GetString("UserData").Equals(string.Empty))
        {
            var userDataObj = SimpleJson.SimpleJson.DeserializeObject(PlayerPrefs.GetString("UserData")) as JsonObject;
            if (userDataObj.ContainsKey("CurrentDiamond"))
            {
                Config.CurrentDiamond = userDataObj.GetInt("CurrentDiamond");
            }
            else
            {
                Config.CurrentDiamond = 0;
            }

            if (userDataObj.ContainsKey("CurrentProfit"))
            {
                Config.CurrentProfit = userDataObj.GetFloat("CurrentProfit");
            }
            else
            {
                Config.CurrentProfit = 0;
            }

            if (userDataObj.ContainsKey("isBuyNewplayerGift"))
            {
                Config.isBuyNewplayerGift = userDataObj.GetBoolean("isBuyNewplayerGift");
            }
            else
            {
                Config.isBuyNewplayerGift = false;
            }

            if (userDataObj.ContainsKey("isBuyBoostProfit1"))
            {
                Config.isBuyBoostProfit1 = userDataObj.GetBoolean("isBuyBoostProfit1");
            }
            else
            {
                Config.isBuyBoostProfit1 = false;
            }

            if (userDataObj.ContainsKey("isBuyBoostProfit2"))
            {
                Config.isBuyBoostProfit2 = userDataObj.GetBoolean("isBuyBoostProfit2");
            }
            else
            {
                Config.isBuyBoostProfit2 = false;
            }

            if (userDataObj.ContainsKey("isBuyBoostProfit3"))
            {
                Config.isBuyBoostProfit3 = userDataObj.GetBoolean("isBuyBoostProfit3");
            }
            else
            {
                Config.isBuyBoostProfit3 = false;
            }
        }
        else
        {
            // With no stored record, every field gets the same default used for a missing key.
            Config.CurrentDiamond = 0;
            Config.CurrentProfit = 0;
            Config.isBuyNewplayerGift = false;
            Config.isBuyBoostProfit1 = false;
            Config.isBuyBoostProfit2 = false;
            Config.isBuyBoostProfit3 = false;
        }

        
    }



    void SaveUserData()
    {
        
        // All six fields are written each time, so the record always has every key that
        // LoadUserData checks.
        var userDataObj = new JsonObject();
        userDataObj.Add("CurrentDiamond", Config.CurrentDiamond);
        userDataObj.Add("CurrentProfit", Config.CurrentProfit);
        userDataObj.Add("isBuyNewplayerGift", Config.isBuyNewplayerGift);
        userDataObj.Add("isBuyBoostProfit1", Config.isBuyBoostProfit1);
        userDataObj.Add("isBuyBoostProfit2", Config.isBuyBoostProfit2);
        userDataObj.Add("isBuyBoostProfit3", Config.isBuyBoostProfit3);
        PlayerPrefs.SetString("UserData", userDataObj.ToString());
    }

    void SaveDashboardInfo()
    {
        // Reads Config.dashboardInfo directly, so LoadDashboardInfo must have set it first; the
        // key names mirror that loader.
        UiDashboardInfo dashboardInfo = Config.dashboardInfo;
        var dashboardInfoObj = new JsonObject();
        dashboardInfoObj.Add("Multiple", dashboardInfo.multiple);
        dashboardInfoObj.Add("Duration", dashboardInfo.duration);
        dashboardInfoObj.Add("mlevel", dashboardInfo.mlevel);
        PlayerPrefs.SetString("DashboardInfo", dashboardInfoObj.ToString());

        // The flag is wrapped in an object under its own key because LoadDashboardInfo reads it
        // back with GetBoolean from a JsonObject.
        var isInGudieObj = new JsonObject();
        isInGudieObj.Add("isInGuide", Config.isInGuide);
        PlayerPrefs.SetString("isInGuide", isInGudieObj.ToString());
    }

    void SaveAllBuff()
    {
        var BuffObj = new JsonObject();
        // The indexer throws KeyNotFoundException if either key is absent; LoadAllBuff guarantees
        // both.
        BuffObj.Add("Bonus", Config._AllBuff["Bonus"]);
        BuffObj.Add("Diamond", Config._AllBuff["Diamond"]);
        PlayerPrefs.SetString("AllBuff", BuffObj.ToString());
    }

}

/// <summary>
/// 存档储存类
/// 
/// 负责将存档转换为二进制存储到本地和将本地的存档文件转换为存档类
/// </summary>
public class BinarySaver
{
    /// <summary>
    /// 将存档类转换为二进制存储在本地
    /// </summary>
    public void SerializeObject(object toSerialize, string archiveFile)
    {
        // FileMode.Create creates the file or truncates an existing one, so the previous save is
        // replaced in full.
        FileStream archive = new FileStream(archiveFile, FileMode.Create);

        // BinaryFormatter writes the whole object graph, so every type reachable from the archive
        // must be marked serializable, and reading it back must also pass ArchiveBinder.
        BinaryFormatter formatter = new BinaryFormatter();

        formatter.Serialize(archive, toSerialize);

        archive.Close();
    }

    /// <summary>
    /// 将二进制文件反序列化成存档类
    /// </summary>
    /// <param name="archiveFile"></param>
    /// <returns></returns>
    public Archive DeserializeObject(string archiveFile)
    {
        FileStream archive = new FileStream(archiveFile, FileMode.Open);

        BinaryFormatter formatter = new BinaryFormatter();
        // ArchiveBinder is asked to resolve each type that the stream names.
        formatter.Binder = new ArchiveBinder();

        Archive archiveIns = null;
        object ob;
        // A damaged file, or a type the binder rejects, reads as no archive.
        try
        {
            ob = formatter.Deserialize(archive);
        }
        catch (SerializationException)
        {
            archive.Close();
            Debug.LogWarning("error archive.");
            return null;
        }

        // Every exit path closes the stream itself before returning.
        if (ob.GetType() == typeof(Archive))
        {
            archiveIns = ob as Archive;

        }
        else
        {
            archive.Close();
            Debug.LogWarning("error archive.");
            return null;

        }

        archive.Close();

        return archiveIns;
    }

    public bool hasFile(string fileName)
    {
        return File.Exists(fileName);
    }
}

/// <summary>
/// 限制存档反序列化时可创建的类型
/// </summary>
public class ArchiveBinder : SerializationBinder
{
    /// <summary>
    /// Resolves "typeName, assemblyName" as an assembly-qualified name; a type that is not found or
    /// fails isAllowed ends the read with a SerializationException, which DeserializeObject turns
    /// into null.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
        if (type != null && isAllowed(type))
        {
            return type;
        }
        throw new SerializationException("error archive type: " + typeName);
    }

    private static bool isAllowed(System.Type type)
    {
        // Arrays are judged by their element type, so int[] passes because int is System.Int32 in
        // the core library.
        if (type.IsArray)
        {
            return isAllowed(type.GetElementType());
        }
        // Delegates are refused before the assembly checks, so even delegates declared next to
        // Archive are rejected.
        if (typeof(System.Delegate).IsAssignableFrom(type))
        {
            return false;
        }
        // Every generic argument must pass as well, and the generic type itself is then checked
        // below; List<int>, for example, needs int to pass and List to sit in the core library.
        if (type.IsGenericType)
        {
            foreach (System.Type arg in type.GetGenericArguments())
            {
                if (!isAllowed(arg))
                {
                    return false;
                }
            }
        }
        // Any type from the assembly that defines Archive is accepted, subject only to the
        // delegate and generic-argument rules above.
        if (type.Assembly == typeof(Archive).Assembly)
        {
            return true;
        }
        // Types from other assemblies are refused; only the core library, the one defining object,
        // is considered further.
        if (type.Assembly != typeof(object).Assembly)
        {
            return false;
        }
        // Within the core library only the System and System.Collections.Generic namespaces pass,
        // and DelegateSerializationHolder is excluded by name.
        return (type.Namespace == "System" || type.Namespace == "System.Collections.Generic")
            && type.Name != "DelegateSerializationHolder";
    }
}
