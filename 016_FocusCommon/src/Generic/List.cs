namespace Focus.Common.Generic
{
    /// <summary>
    /// 泛型列表。调用者只引用Focus.Common.Generic，因此从System.Collections.Generic.List派生，
    /// 提供Add、Count、索引器与foreach等全部功能。
    /// </summary>
    /// <typeparam name="T">元素类型</typeparam>
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
