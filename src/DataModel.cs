/// <summary>
/// 数据模型基类
/// </summary>
public abstract class DataModel
{
    /// <summary>
    /// 拷贝
    /// </summary>
    public abstract T Copy<T>() where T : DataModel;
}
