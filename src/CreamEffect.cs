/*
 * Toggles a super-cream visual on this object. The first enable instantiates supperCreamTr as a
 * child at the local origin, and later calls only show or hide that clone. isSupperCream reports
 * the last value passed in, even before any clone exists.
 */
using UnityEngine;

public class CreamEffect : MonoBehaviour {
    bool supperCream;
    public Transform supperCreamTr;
    Transform supperCreamClone;

    void Start () {
		
	}


    public void setSuperCream(bool b)
    {
        supperCream = b;

        

        if (b)
        {
            if (supperCreamClone == null)
            {
                supperCreamClone = Instantiate(supperCreamTr);
                supperCreamClone.SetParent(transform);
                supperCreamClone.localPosition = Vector3.zero;
            
            }
            else
            {
                supperCreamClone.gameObject.SetActive(true);
            }
        }
        else
        {
            if (supperCreamClone != null && supperCreamClone.gameObject.activeSelf)
            {
                supperCreamClone.gameObject.SetActive(false);
            }
        }
    }

    public bool isSupperCream()
    {
        return supperCream;
    }
}
