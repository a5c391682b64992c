using System;
using System.Collections.Generic;
using System.Linq;
using TALVEVEX;

namespace Tests
{
    /// <summary>
    /// Builds the frames a device would send: two start bytes, command type, payload length,
    /// payload, then the Fletcher checksum.
    /// </summary>
    internal static class Frames
    {
        /// <summary>
        /// A command reply: an ACK field (bytes 4-7, the ACK code at 7), the reply code at 8, the
        /// field length at 9 and the data from 10.
        /// </summary>
        public static List<byte> ReplyWithAck(byte commandType, byte code, ACKCode ack, params byte[] data)
        {
            var payload = new List<byte> { 0xF0, 0x02, (byte)(code - 0x80), (byte)ack, code, (byte)data.Length };
            payload.AddRange(data);
            return Frame(commandType, payload);
        }

        public static List<byte> Reply(byte commandType, byte code, params byte[] data)
        {
            return ReplyWithAck(commandType, code, ACKCode.OK, data);
        }

        /// <summary>
        /// A data frame whose fields are each a code, a length and that many bytes.
        /// </summary>
        public static List<byte> Data(params (byte code, byte[] bytes)[] fields)
        {
            var payload = new List<byte>();
            foreach (var field in fields)
            {
                payload.Add(field.code);
                payload.Add((byte)field.bytes.Length);
                payload.AddRange(field.bytes);
            }
            return Frame((byte)Packet.CommandType.IMU_DATA, payload);
        }

        public static byte[] BigEndian(params float[] values)
        {
            return values.SelectMany(v => BitConverter.GetBytes(v).Reverse()).ToArray();
        }

        static List<byte> Frame(byte commandType, List<byte> payload)
        {
            var msg = new List<byte> { Packet.SYNC_1, Packet.SYNC_2, commandType, (byte)payload.Count };
            msg.AddRange(payload);
            Packet.AddCheckSum(msg);
            return msg;
        }
    }
}
