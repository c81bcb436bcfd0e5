/// <summary>
/// 外部数据访问接口
/// </summary>
[System.Serializable]
public class DataInterface
{

    /// <summary>
    /// Has no state, only a parameterless constructor.
    /// </summary>
    public DataInterface()
    {
    }
}
