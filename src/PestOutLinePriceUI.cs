/*
 * One row of an offline-earnings listing. Init loads the 12 pest sprites, and Open shows the
 * pest's name, an "x" count and the sprite at icons[id].
 */
using UnityEngine;
using UnityEngine.UI;

public class PestOutLinePriceUI : MonoBehaviour
{
    public Text pestName;
    public Text count;
    public Image icon;

    private const int languageNameId = 89;

    //12个图标
    public Sprite[] icons = new Sprite[12];

    public void Init()
    {
        for (int i = 0; i < 12; i++)
        {
            // Replaces any sprites assigned in the inspector.
            icons[i] = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("Icon/pest/PestItem", "quality_" + (i + 1));
        }
    }
    //此处用于放置离线收益的区域
    public void Open(int num,int id)
    {
        transform.localScale = Vector2.one;

        // Name text id is 89 plus the pest id, e.g. id 2 gives 91.
        GameDataMgr.getInst().setLanguageTxt(pestName,  id+ languageNameId);
        this.count.text = "x" + num.ToString();
        this.icon.sprite = icons[id];
    }
}
