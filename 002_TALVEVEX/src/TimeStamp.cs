using System;

namespace TALVEVEX {
    public class TimeStamp {
        public double TimeOfWeek { get; set; }

        public ushort WeekNumber { get; set; }

        public ushort Flags { get; set; }

        /// <summary>
        /// Field layout: bytes 2-9 hold the time of week as a big-endian double, 10-11 the week
        /// number and 12-13 the flags, so the field needs at least 14 bytes.
        /// </summary>
        public TimeStamp(byte[] field) {
            byte[] TOW_Bytes = new byte[8];
            Array.Copy (field, 2, TOW_Bytes, 0, 8);
            TimeOfWeek = Packet.ProcessBigEndianDouble (TOW_Bytes);

            WeekNumber = (ushort)((field [10] << 8) + field [11]);
            Flags = (ushort)((field [12] << 8) + field [13]);
        }
    }
}
