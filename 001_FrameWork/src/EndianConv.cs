/*
 * Reverses the byte order of a 32-bit value, converting between little- and big-endian: 0x12345678
 * becomes 0x78563412.
 */
namespace FrameWork
{
    public static class EndianConv
    {
        public static int Conv(int _val)
        {
            // The int version shifts as uint, so the right shift fills with zeros instead of
            // copying the sign bit.
            return (int)(
                    ((uint)_val >> 24) |
                    (((uint)_val & 0x00ff0000) >> 8) |
                    (((uint)_val & 0x0000ff00) << 8) |
                    (((uint)_val & 0x000000ff) << 24)
                );
        }

        public static uint Conv(uint _val)
        {
            return
                    (_val >> 24) |
                    ((_val & 0x00ff0000) >> 8) |
                    ((_val & 0x0000ff00) << 8) |
                    ((_val & 0x000000ff) << 24);
        }
    }
}
