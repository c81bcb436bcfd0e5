/*
 * On each left click, casts a 2D ray from the main camera through the cursor and collects the pest
 * when a Pest-tagged collider is hit.
 */
using UnityEngine;

public class PestBirth : MonoBehaviour {

    public void Ray()
    {
        if (Input.GetMouseButtonDown(0))
        {
           Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
           // Casts up to 1000 units from the ray's origin along its direction.
           RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 1000f);
            if (hit.collider != null)
            {
                if (hit.transform.tag == "Pest")
                {
                    GameObject go = hit.collider.gameObject;
                    GetItem(go);
                }
            }
        }
    }

    /// <summary>
    /// Collecting opens the new-item UI for the pest's id, pools the pest through CloseItem and
    /// adds one fragment to that id's info.
    /// </summary>
    public void GetItem(GameObject go)
    {
        PestItemLife p = go.GetComponent<PestItemLife>();
        GameUIMgr.getInst().pestUI.OpenGetNewItem(p.id);
        p.CloseItem();
        GameMgr.getInst().getPestInfo(p.id).Fragment++;
    }
    void Update () {
        Ray();
	}
}
