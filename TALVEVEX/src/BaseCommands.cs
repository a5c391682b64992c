/*
 * Builds fixed-layout command packets for the device and parses fields out of its replies. Each
 * builder lays out two start bytes, the command type, a size byte, a command code, a data size
 * byte and any data, then passes the list to Packet.AddCheckSum before returning it. Multi-byte
 * values are written most significant byte first. The parse methods read reply data from a fixed
 * offset, and ParseDeviceStructures takes its data length from the byte just before that offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALVEVEX
{
    public class BaseCommands
    {

        /// <summary>
        /// Written as the third byte of every packet built here.
        /// </summary>
        private const byte CommandType = 0x01;

        /// <summary>
        /// Offset of the first data byte in a reply; ParseDeviceStructures reads the byte at
        /// DataStartIndex - 1 as the data byte count.
        /// </summary>
        private const int DataStartIndex = 10;

        #region Build commands

        /// <summary>
        /// Each argument-free builder shares this six-byte shape: size byte 0x02, the command code
        /// and a zero data size byte.
        /// </summary>
        public static List<byte> BuildPing()
        {
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.Ping,                         
                                                  0x00                          
                                                  };
            // The checksum is added only once every other byte is in place.
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// The code and target bytes come before value, which is split big-endian, so 0x01020304
        /// becomes 01 02 03 04; the 0x04 size byte is only a placeholder overwritten below.
        /// </summary>
        public static List<byte> BuildGPSUpdate(FunctionCodes code, byte target, uint value)
        {
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x04,                         
                                                  (byte)BaseInput.GPSCorrelationTime,    
                                                  0x06,                         
                                                  (byte)code,
                                                  target,
                                                  (byte) (value >> 24),                      
                                                  (byte) (value >> 16),                      
                                                  (byte) (value >> 8),                      
                                                  (byte) (value >> 0) };
            // The size is recomputed from the finished list, header excluded, before the checksum
            // step, so that step sees the final length.
            command[Packet.PayloadSize_IDX] = (byte)(command.Count() - Packet.HeaderSize);
            Packet.AddCheckSum(command);
            return command;
        }


        public static List<byte> BuildGetDeviceModel()
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.GetDeviceModel,                         
                                                  0x00                          
                                                  };
            Packet.AddCheckSum(command);
            return command;
        }

        public static List<byte> BuildGetDeviceSN()
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.GetDeviceSN,                         
                                                  0x00                          
                                                  };
            Packet.AddCheckSum(command);
            return command;
        }

        public static List<byte> BuildGetDeviceFW()
        {
            List<byte> command = new List<byte> {    Packet.START_OF_PACKET,
                                                     Packet.START_OF_PACKET,
                                                     CommandType,
                                                     0x02,
                                                     (byte)BaseInput.GetDeviceFW,
                                                     0x00  };
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// The reply's code byte is cast straight to BaseOutput without a range check, so an
        /// unknown byte yields an enum value with no named member.
        /// </summary>
        public static BaseOutput GetCommandCode(List<byte> msg)
        {
            return (BaseOutput)msg[Packet.CommandCode_IDX];
        }

        public static List<byte> BuildGetDeviceCal()
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.GetDeviceCal,                         
                                                  0x00                          
                                                  };
            Packet.AddCheckSum(command);
            return command;

        }

        public static List<byte> BuildDeviceReset()
        {
            List<byte> command = new List<byte> {   Packet.START_OF_PACKET,        
                                                    Packet.START_OF_PACKET,        
                                                    CommandType,
                                                    0x02,                         
                                                    (byte)BaseInput.DeviceReset,
                                                    0x00                                                    
                                                    };
            Packet.AddCheckSum(command);
            return command;
        }


        public static List<byte> BuildGetBIT()
        {
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.BIT,          //(1,1)                         
                                                  0x00                          
                                                  };
            Packet.AddCheckSum(command);
            return command;
        }

        public static List<byte> BuildGetDeviceCommands()
        {
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,        
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x02,                         
                                                  (byte)BaseInput.GetDeviceCommands,                         
                                                  0x00                          
                                                  };
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Week takes two bytes and second four, both high byte first; week 0x07D0 is written as 07
        /// D0.
        /// </summary>
        public static List<byte> BuildGPSCorrelationTimestamp(ushort week, uint second)
        {
            List<byte> command = new List<byte> {   Packet.START_OF_PACKET,        
                                                    Packet.START_OF_PACKET,        
                                                    CommandType,
                                                    0x08,                         
                                                    (byte)BaseInput.GPSCorrelationTime,
                                                    0x06,
                                                    (byte)(week >> 8),
                                                    (byte)(week >> 0),
                                                    (byte)(second >> 24),
                                                    (byte)(second >> 16),
                                                    (byte)(second >> 8),
                                                    (byte)(second >> 0)};
            Packet.AddCheckSum(command);
            return command;
        }

        #endregion

       #region Parse commands

        /// <summary>
        /// The byte before the data is a byte count, halved to get 2-byte entries, so a count of 7
        /// yields 3 entries and the odd byte is ignored.
        /// </summary>
        public static List<string> ParseDeviceStructures(List<byte> reply)
        {
            List<string> retval = new List<string>();
            // Reading the count needs more than DataStartIndex - 1 bytes in reply, otherwise the
            // List indexer throws.
            int cmdCount = reply[DataStartIndex - 1] / 2;
            for (int i = 0; i < cmdCount; i++)
            {
                // Each pair arrives high byte first; reversing it lets BitConverter on a
                // little-endian host read 0x12 0x34 as 0x1234, formatted as the four-digit
                // uppercase hex string 1234.
                IEnumerable<byte> cmb = reply.Skip(DataStartIndex + (i * 2)).Take(2).Reverse();
                // A reply cut short leaves fewer than 2 bytes here and BitConverter throws.
                ushort fs = BitConverter.ToUInt16(cmb.ToArray(), 0);
                retval.Add(fs.ToString("X4"));
            }
            // An empty list results when the count byte is 0 or 1.
            return retval;
        }

        /// <summary>
        /// removeSpaces picks between the filtered and the raw bytes; both come from the same
        /// 16-byte window.
        /// </summary>
        public static string ParseDeviceSetting(List<byte> reply, bool removeSpaces)
        {
            string retval = string.Empty;
            // Up to 16 bytes from the data start form the setting text; a shorter reply gives a
            // shorter string.
            IEnumerable<byte> deviceSetting = reply.Skip(DataStartIndex).Take(16);
            // Filtering removes every space, including ones inside the text, not just padding.
            var result = deviceSetting.Where(s => s != 0x20); //character 0x20 is space
            if (removeSpaces)
                retval = Encoding.ASCII.GetString(result.ToArray());
            else
                retval = Encoding.ASCII.GetString(deviceSetting.ToArray());
            return retval;
        }

        #endregion
    }
}
