/*
 * Belt item whose polling loop runs every 0.1 s, keeps the item moving while it is on a belt, and
 * calls the grinder's removeItem once it drops below local y -2.7.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自动生成的动态物件
/// </summary>
public class BeltItem : BeltItemBase
{
    void Start()
    {

    }

    void FixedUpdate()
    {

    }

    public override IEnumerator checkOut()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.1f);
            if (isStay)
            {
                moveByVelocity();
            }
            

            if (transform.localPosition.y < -2.7f)
            {
                Debug.Log(">>>>>>>>>>>>>>transform.localPosition.y:" + transform.localPosition.y);
                engine.beltIn.gearGrinder.removeItem(this);
            }

            // If the item is still on the first belt below local y -2.59, an output item is
            // created at its world position before removal.
            if (transform.localPosition.y < -2.59f && postype == beltPosType.beltOne)
            {
                engine.createOutItemToBeltOut(transform.position, 3, 0);
                engine.beltIn.gearGrinder.removeItem(this);
            }

        }
    }

    
}
