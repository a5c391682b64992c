/*
 * Decodes a time stamp field of at least 14 bytes. Bytes 2 to 9 hold a big-endian double time of
 * week, bytes 10 and 11 the week number and bytes 12 and 13 the flags, both read high byte first;
 * TimeStampFlags names the flag bits.
 */
using System;

namespace TALVEVEX {
    public class TimeStamp {
        public double TimeOfWeek { get; set; }

        public ushort WeekNumber { get; set; }

        public ushort Flags { get; set; }

        public TimeStamp(byte[] field) {
            byte[] TOW_Bytes = new byte[8];
            // Copying keeps field intact, since ProcessBigEndianDouble reverses its argument in
            // place.
            Array.Copy (field, 2, TOW_Bytes, 0, 8);
            TimeOfWeek = Packet.ProcessBigEndianDouble (TOW_Bytes);

            WeekNumber = (ushort)((field [10] << 8) + field [11]);
            Flags = (ushort)((field [12] << 8) + field [13]);
        }
    }

    /// <summary>
    /// Bits of TimeStamp.Flags, shown by the view model's indicators Bit0 to Bit3.
    /// </summary>
    public static class TimeStampFlags {
        /// <summary>
        /// Each flag is a single bit, so test it with a bitwise AND on Flags.
        /// </summary>
        public const ushort ValueSinceLastOutput = 0x01,
                            BuiltInTest          = 0x02,
                            GPS1PPS              = 0x04,
                            GPSValid             = 0x08;
    }
}
