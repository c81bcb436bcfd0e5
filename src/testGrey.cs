/*
 * On Awake, finds the child named Image and applies the shared grey material to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class testGrey : MonoBehaviour
{
    public bool ontest = false;
    public bool isText = false;
    Image image = null;
    Text text = null;

    private void Awake()
    {

        image = transform.Find("Image").GetComponent<Image>();
        text = GetComponent<Text>();
        ImageGrey.OnImageGrey(image);


    }
    void Update()
    {
        
    }
}
