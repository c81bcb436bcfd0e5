/*
 * Keeps the most recently awakened GameTool as a static instance.
 */
using UnityEngine;

public class GameTool : MonoBehaviour
{
    static GameTool inst;

    public static GameTool getInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }
}
