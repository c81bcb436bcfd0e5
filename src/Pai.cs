/*
 * Shows one child of pais, picked by a 1-based index, and hides the rest.
 */
using UnityEngine;

public class Pai : MonoBehaviour {

    public Transform[] pais;

	void Start () {
		
	}

    public void initUI(int index)
    {
        int count = pais.Length;
        for (int i = 0; i < count; i++)
        {
            // Index 1 shows the first child; 0 or above the array length shows none.
            if (i==index-1)
            {
                if(!pais[i].gameObject.activeSelf)
                    pais[i].gameObject.SetActive(true);
            }
            else
            {
                if (pais[i].gameObject.activeSelf)
                    pais[i].gameObject.SetActive(false);
            }
        }
    }
}
