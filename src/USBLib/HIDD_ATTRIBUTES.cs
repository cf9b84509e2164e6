/*
 * Holds a HID device's size, vendor, product and version fields.
 */
namespace Seeker.USBLib
{
    /// <summary>
    /// HID设备属性
    /// </summary>
    public struct HIDD_ATTRIBUTES
    {
        public int Size;
        public ushort VendorID;
        public ushort ProductID;
        public ushort VersionNumber;
    }
}
