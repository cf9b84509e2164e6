namespace Seeker.Core
{
    /// <summary>
    ///包含序列化和反序列化方法的接口
    /// </summary>
    public interface IStruct
    {
        /// <summary>
        /// 将这个对象转换为字节数组存储,或者发送码流
        /// </summary>
        /// <returns>字节数组</returns>
        byte[] ToBytes();

        /// <summary>
        /// 根据字节数组填充此对象
        /// </summary>
        /// <param name="data">字节数组数据 </param>
        /// <param name="position">开始检索的位置 </param>
        void FromBytes(byte[] data, ref int position);
    }
}
