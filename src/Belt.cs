/*
 * Scrolls a belt's texture horizontally whenever BeltEngine calls Drive, at a rate scaled by the
 * machine velocity and by an engine-level factor, and swaps between a normal and an accelerated
 * material.
 */
using UnityEngine;

/// <summary>
/// 材料添加/传送带
/// </summary>
public class Belt : Mechanism
{
    protected Renderer beltRenderer;
    public Material nomalMaterial;
    public Material accelerateMaterial;
    public float offsetDir = 0.8f;   //正方向
    private float offsetX = 1.6f;

    //获取贴图，改变贴图偏移量来实现效果
    void Awake()
    {
        beltRenderer = GetComponent<Renderer>();
        beltRenderer.material = nomalMaterial;
        getEngine();
    }

    public override void Drive()
    {
        // Example: velocity -0.5, offsetDir 0.8 and offsetX 1.6 shift the offset by -0.64 per
        // second.
        beltRenderer.material.mainTextureOffset = beltRenderer.material.mainTextureOffset + new Vector2( velocity * offsetDir * offsetX * Time.deltaTime, 0);
    }

    /// <summary>
    /// 当引擎等级变化时，触发
    /// </summary>
    public override void setOffset()
    {
        // The level bands set offsetX; level 5 gives 0.8 + 5 × 0.0465 = 1.0325, and level 45 gives
        // 0.8 + 0.9 = 1.7, the fixed value used above 45.
        if (engine != null)
        {
            int lv = engine.getInfo().lv;
            if (lv <= 2)
            {
                offsetX = 0.8f;
            }
            else if (lv <= 10)
            {
                offsetX = 0.8f + lv * 0.0465f;
            }
            else if (lv <= 20)
            {
                offsetX = 0.8f + lv * 0.04f;
            }
            else if (lv <= 30)
            {
                offsetX = 0.8f + lv * 0.028f;
            }
			else if (lv <= 45)
            {
                offsetX = 0.8f + lv * 0.02f;
            }
			else
			{
				offsetX = 1.7f;
			}
        }
    }

    public override void changeState(int state)
    {
        if (state == 1)
        {
            beltRenderer.material = accelerateMaterial;
        }
        else
        {
            beltRenderer.material = nomalMaterial;
        }
    }

}
