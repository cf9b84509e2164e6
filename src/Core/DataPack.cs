using System;
using System.Runtime.InteropServices;

namespace Seeker.Core
{
    /// <summary>
    /// 数据打包
    /// </summary>
    public class DataPack
    {
        /// <summary>
        /// The structure's bytes as marshalled, in its declared layout.
        /// </summary>
        public static byte[] ToBytes<T>(T structure) where T : struct
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
            return bytes;
        }

        /// <summary>
        /// CRC-16/MODBUS (reflected polynomial 0xA001, start 0xFFFF) over the first length bytes.
        /// </summary>
        public static ushort CalCRC16(byte[] data, ushort length)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }
    }
}
