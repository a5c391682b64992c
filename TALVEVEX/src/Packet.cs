/*
 * Static helpers for framed packets held as byte lists. Fixed offsets locate the command type,
 * payload size, field type, ACK status and command code. AddCheckSum appends a two-byte Fletcher
 * checksum over the bytes already present, and VerifyCheckSum recomputes it over a received frame
 * and compares. Big-endian float and double fields are turned into native values by reversing
 * their bytes. Packet instances hold no state, so all work goes through the static members.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TALVEVEX {
    public class Packet {

        public enum CommandCode : byte {
            GetModel = 0x85,
            GetSN    = 0x86,

            IMU      = 0x02,

            IMU_DATA = 0xA2,
            AHRS_DATA= 0xA3
        }

        public enum CommandType : byte {
            Base     = 0x01,
            IMU      = 0x02,

            IMU_DATA = 0xA2,
            AHRS_DATA = 0xA3
        }

        /// <summary>
        /// All three sync constants equal 0xA5, so a frame opens with two 0xA5 bytes, which is what
        /// Parser matches.
        /// </summary>
        public const byte SYNC_1    = 0xA5,
                          SYNC_2    = 0xA5,
                          START_OF_PACKET = 0xA5,
                          ACK       = 0x80;

        /// <summary>
        /// Offsets count from the first sync byte; PayloadSize_IDX 3 matches Parser's length
        /// offset, and a frame's total size is its payload plus HeaderSize plus two checksum bytes.
        /// </summary>
        public static int CommandType_IDX = 2;
        public static int CommandCode_IDX = 8;
        public static int FieldType_IDX = 4;
        public static int PayloadSize_IDX = 3;
        public static int HeaderSize=4;

        /// <summary>
        /// Index of the ACK field within a packet
        /// </summary>
        public static int ACK_IDX = 7;

        /// <summary>
        /// The list must hold at least nine bytes, or indexing throws.
        /// </summary>
        public static CommandCode GetCommandCode(List<byte> msg) {
            return (CommandCode)(msg[CommandCode_IDX]);
        }

        /// <summary>
        /// Uses the same values as ACKCode, and any byte above 4 gives the unknown-code text.
        /// </summary>
        public static string ProcessACKText(List<byte> msg) {
            switch (msg [ACK_IDX]) {
            case 0:
                return "ACK";
            case 1:
               return "NACK - Checksum Error";
            case 2:
                return "NACK - Unknown Structure";
            case 3:
                return "NACK - Unknown Field";
            case 4:
                return "NACK - Invalid Parameter";
            default:
                return "NACK - Unknown Error Code";
            }
        }

        /// <summary>
        /// Comput 2 byte fletcher checksum for a give packet
        /// </summary>
        /// <returns>The fletcher.</returns>
        /// <param name="msg">Message.</param>
        public  static ushort ComputeFletcher(Byte[] msg, ushort size) {
            ushort fletcher;
            byte fel_a = 0x00, fel_b = 0x00;

            // Sums only the first size bytes, and byte arithmetic wraps modulo 256: bytes 0xFF,
            // 0x02 leave fel_a at 0x01 and fel_b at 0x00.
            for (int i = 0; i < size; ++i) {
                fel_a += msg [i];
                fel_b += fel_a;
            }
            // fel_a becomes the high byte and fel_b the low byte, so that example yields 0x0100.
            fletcher = (ushort)(fel_a << 8);
            fletcher += fel_b;
            return fletcher;
        }

        /// <summary>
        /// Covers every byte already in the list, sync bytes included, and then appends the high
        /// byte before the low byte, so the frame body must be complete before this call.
        /// </summary>
        public static void AddCheckSum(List<byte> msg) {
            ushort fc = ComputeFletcher (msg.ToArray(),(ushort)msg.Count);
            msg.Add ((byte)(fc >> 8));
            msg.Add ((byte)fc);
        }

        /// <summary>
        /// Mirrors AddCheckSum: it checksums all but the last two bytes and compares the result
        /// with those two bytes read high byte first. The list needs at least two bytes.
        /// </summary>
        public static bool VerifyCheckSum(List<byte> s) {

            ushort p = Packet.ComputeFletcher (s.ToArray(), (ushort)(s.Count()-2));
            ushort test = (ushort)((s [s.Count - 2] << 8) + s [s.Count - 1]);

            return (test == p);
        }

        /// <summary>
        /// No range check is made, so a byte above 4 gives an ACKCode with no named member.
        /// </summary>
        public static ACKCode ProcessACK(List<byte> msg) {
            return (ACKCode)msg[ACK_IDX];
        }

        public static Packet.CommandType GetCommandType(List<byte> msg) {
            return (CommandType)(msg[CommandType_IDX]);
        }

        public static float ProcessBigEndianFloat(byte[] bytes) {
            // Reverses the caller's array in place, so the argument is changed after the call; on
            // a little-endian host the reversal gives native order.
            Array.Reverse (bytes);
            return BitConverter.ToSingle (bytes, 0);
        }

        public static double ProcessBigEndianDouble(byte[] bytes) {
            // Uses the same in-place reversal and needs at least eight bytes.
            Array.Reverse (bytes);
            return BitConverter.ToDouble (bytes, 0);
        }
    }
}
