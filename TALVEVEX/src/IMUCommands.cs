/*
 * Builds IMU command set request packets as byte lists and pulls values out of their replies. Each
 * builder lays out two start bytes, CommandType, a payload length, the IMUInput function, a field
 * length and the arguments, then passes the list to Packet.AddCheckSum before returning it.
 * Multi-byte arguments are written most significant byte first. The parsers read the field length
 * at index 9 and values from index 10, reversing byte order before BitConverter where a number
 * spans several bytes. The methods are static and share only the two constants, so no call order
 * is required.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALVEVEX
{
    /// <summary>
    /// Builds and parses IMU command set packets, using command type 0x02 and the same packet
    /// layout as the base set.
    /// </summary>
    public class IMUCommands
    {
        

        /// <summary>
        /// Third byte of each packet; 0x02 separates IMU commands from the base set's 0x01 while
        /// the rest of the layout stays the same.
        /// </summary>
        private const byte CommandType = 0x02;

        /// <summary>
        /// Reply data starts at byte 10, just after the field length byte at index 9.
        /// </summary>
        private const int DataStartIndex = 10;

        /// <summary>
        /// Reads one byte at Packet.CommandCode_IDX; the cast accepts any byte, so a value with no
        /// IMUOutput member still comes back typed as IMUOutput, and a list too short for that
        /// index throws.
        /// </summary>
        public static IMUOutput GetCommandCode(List<byte> msg)
        {
            return (IMUOutput)msg[Packet.CommandCode_IDX];
        }


        #region Build commands



        /// <summary>
        /// Query with no argument: the field length byte is zero, so payload length 0x02 covers
        /// only the function code and that length byte.
        /// </summary>
        public static List<byte> BuildGetInternalSampleRate()
        {
            List<byte> command = new List<byte> {
                                                 Packet.START_OF_PACKET,        
                                                 Packet.START_OF_PACKET,        
                                                 CommandType,
                                                 0x02,                         
                                                 (byte)IMUInput.GetInternalRate,                         
                                                 0x00                          
                                                 };
            // AddCheckSum runs only after every byte is in place, so the checksum reflects the
            // finished packet; each builder below keeps this order.
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Decimation is sent big-endian; field length 0x03 counts the function code byte plus the
        /// two decimation bytes.
        /// </summary>
        public static List<byte> BuildDecimationConfig(FunctionCodes code, UInt16 decimation)
        {
            // Decimation 1000 (0x03E8) is sent as 0x03 then 0xE8; payload 0x05 is the 9 listed
            // bytes minus the 4-byte header.
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,         
                                                  Packet.START_OF_PACKET,        
                                                  CommandType,
                                                  0x05,                         
                                                  (byte)IMUInput.SampleRateConfig,                         
                                                  0x03,                         
                                                  (byte)code,
                                                  (byte) (decimation >> 8),
                                                  (byte) (decimation >> 0) };
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// One-byte argument after the function code, so field length is 0x02 and payload 0x04, the
        /// 8 listed bytes minus the header.
        /// </summary>
        public static List<byte> BuildFilterConfig(FunctionCodes code, FilterCode filterCode)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.FilterConfig,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   (byte)filterCode};
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Same two-byte field layout as the filter builder, with the gyro range cast to a single
        /// byte.
        /// </summary>
        public static List<byte> BuildGyroRangeConfig(FunctionCodes code, GyroRange gyroRange)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.GyroRangeConfig,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   (byte)gyroRange};
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Payload is a single function code with no argument, so field length is 0x01 and payload
        /// length 0x03.
        /// </summary>
        public static List<byte> BuildConfigAll(FunctionCodes code)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x03,                         
                                                   (byte)IMUInput.ConfigAll,                         
                                                   0x01,                         
                                                   (byte)code
                                                   };
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Differs from BuildAuxAccelRangeConfig only in the function code, so both accept the same
        /// AccelRange values.
        /// </summary>
        public static List<byte> BuildAccelRangeConfig(FunctionCodes code, AccelRange accelRange)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.AccelRangeConfig,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   (byte)accelRange};
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Uses the main accelerometer's AccelRange type; only IMUInput.AuxAccelRangeConfig routes
        /// it to the auxiliary sensor.
        /// </summary>
        public static List<byte> BuildAuxAccelRangeConfig(FunctionCodes code, AccelRange accelRange)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.AuxAccelRangeConfig,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   (byte)accelRange};
            Packet.AddCheckSum(command);
            return command;

        }

        /// <summary>
        /// Baud rate is a 32-bit big-endian value; payload 0x07 is function, field length, code and
        /// four bytes.
        /// </summary>
        public static List<byte> BuildBaudRateConfig(FunctionCodes code, uint baudRate)
        {
            // Baud 115200 is 0x0001C200 and goes out as 0x00, 0x01, 0xC2, 0x00; the 11 listed
            // bytes minus the header give payload 0x07.
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x07,
                                                   (byte)IMUInput.BaudRateConfig,                         
                                                   0x05,                         
                                                   (byte)code,
                                                   (byte) (baudRate >> 24),
                                                   (byte) (baudRate >> 16),
                                                   (byte) (baudRate >> 8),
                                                   (byte) (baudRate >> 0) };
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// onOff is copied into the packet unchecked, so any byte value from 0 to 255 is sent as
        /// given.
        /// </summary>
        public static List<byte> BuildDataOnOff(FunctionCodes code, byte onOff)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.DataOnOff,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   onOff};
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Same layout as BuildDataOnOff with a different function code; onOff is again sent
        /// unchecked.
        /// </summary>
        public static List<byte> BuildTriggerModeOnOff(FunctionCodes code, byte onOff)
        {
            List<byte> command = new List<byte> {  Packet.START_OF_PACKET,        
                                                   Packet.START_OF_PACKET,        
                                                   CommandType,
                                                   0x04,                         
                                                   (byte)IMUInput.TriggerModeOnOff,                         
                                                   0x02,                         
                                                   (byte)code, 
                                                   onOff};
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Length fields are placeholders until the type list is appended; the field length counts
        /// the code byte and every type byte.
        /// </summary>
        public static List<byte> BuildDataTypesConfig(FunctionCodes code, List<DataType> dataTypes)
        {
            // Counted before the loop because the field length written later needs the number of
            // types, not the packet size.
            int dataTypesCount = dataTypes.Count();

            // Three zero bytes: the payload and field lengths are overwritten below, while the
            // byte after the code stays zero and sits before the type list.
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,
                                                  Packet.START_OF_PACKET,
                                                  CommandType,
                                                  0x00,                         
                                                  (byte)IMUInput.DataTypesConfig,
                                                  0x00,                         
                                                  (byte)code,
                                                  0x00,                         
                                                };

            // Each DataType is added as one byte, in the caller's order; an empty list leaves the
            // packet with no type bytes.
            foreach (var item in dataTypes)
            {
                command.Add((byte)item);
            }
            // Must run after all types are appended, because the length depends on the final list
            // size.
            command[Packet.PayloadSize_IDX] = (byte)(command.Count() - Packet.HeaderSize);
            // Both lengths are cast to byte, so very long type lists wrap and the packet length
            // becomes wrong.
            command[0x05] = (byte)(dataTypesCount + 1);
            // Two types give 10 bytes, so payload becomes 6 and field length 3; the field length
            // counts the code and types but not the zero byte after the code.
            Packet.AddCheckSum(command);
            return command;
        }

        /// <summary>
        /// Same as BuildDataTypesConfig but with function 0x0C and no reserved byte after the code.
        /// </summary>
        public static List<byte> BuildDataTypesConfigFixed(FunctionCodes code, List<DataType> dataTypes)
        {
            // The count drives the field length; with no reserved byte here, payload always equals
            // field length plus 2.
            int dataTypesCount = dataTypes.Count();

            // Only two placeholders, for the payload and field lengths; the type bytes follow the
            // code directly.
            List<byte> command = new List<byte> { Packet.START_OF_PACKET,
                                                  Packet.START_OF_PACKET,
                                                  CommandType,
                                                  0x00,                         
                                                  (byte)IMUInput.DataTypesConfigFixed,
                                                  0x00,                         
                                                  (byte)code
                                                };

            foreach (var item in dataTypes)
            {
                command.Add((byte)item);
            }
            // Two types give 9 bytes, so payload becomes 5 and field length 3.
            command[Packet.PayloadSize_IDX] = (byte)(command.Count() - Packet.HeaderSize);
            command[0x05] = (byte)(dataTypesCount + 1);
            Packet.AddCheckSum(command);
            return command;
        }

        #endregion

        #region Parse commands

        /// <summary>
        /// Reply value is a big-endian 16-bit rate at bytes 10 and 11, reversed for BitConverter.
        /// </summary>
        public static ushort ParseInternalRate(List<byte> reply)
        {
            // Bytes 0x01, 0xF4 become 0xF4, 0x01 after Reverse and read as 500; a reply with fewer
            // than two bytes from index 10 makes ToUInt16 throw.
            byte[] temp = reply.Skip(DataStartIndex).Take(2).ToArray();
            System.Array.Reverse(temp);
            return BitConverter.ToUInt16(temp, 0);
        }

        /// <summary>
        /// Reads the same two bytes the same way as ParseInternalRate, so both return identical
        /// values for a given reply.
        /// </summary>
        public static ushort ParseSampleRateReply(List<byte> reply)
        {
            byte[] temp = reply.Skip(DataStartIndex).Take(2).ToArray();
            System.Array.Reverse(temp);
            return BitConverter.ToUInt16(temp, 0);
        }

        /// <summary>
        /// Returns the first data byte cast to the enum; a reply shorter than 11 bytes throws from
        /// First().
        /// </summary>
        public static GyroRange ParseGyroRangeConfigReply(List<byte> reply)
        {
            return (GyroRange)reply.Skip(DataStartIndex).Take(1).First();
        }

        public static FilterCode ParseFilterConfigReply(List<byte> reply)
        {
            // One byte at index 10 cast to FilterCode; an undefined value still passes the cast.
            return (FilterCode)reply.Skip(DataStartIndex).Take(1).First();
        }

        public static byte ParseDataOnOffReply(List<byte> reply)
        {
            // Returns the raw byte with no mapping, so callers compare it to whatever value they
            // sent with BuildDataOnOff.
            return reply.Skip(DataStartIndex).Take(1).First();
        }

        public static byte ParseTriggerModeOnOffReply(List<byte> reply)
        {
            // Same read as ParseDataOnOffReply, at the same index 10.
            return reply.Skip(DataStartIndex).Take(1).First();
        }

        public static AccelRange ParseAccelRangeConfigReply(List<byte> reply)
        {
            // One byte at index 10 cast to AccelRange; a reply ending before index 10 makes
            // First() throw.
            return (AccelRange)reply.Skip(DataStartIndex).Take(1).First();
        }

        /// <summary>
        /// Four big-endian bytes reversed into the little-endian order BitConverter.ToUInt32 reads.
        /// </summary>
        public static uint ParseBaudRateReply(List<byte> reply)
        {
            // Take(4) returns fewer bytes when the reply is short, and ToUInt32 then throws; 0x00
            // 0x01 0xC2 0x00 reads as 115200.
            byte[] temp = reply.Skip(DataStartIndex).Take(4).ToArray();
            System.Array.Reverse(temp);
            return BitConverter.ToUInt32(temp, 0);
        }

        public static List<DataType> ParseDataTypeConfigReply(List<byte> reply)
        {
            List<DataType> retVal = new List<DataType>();
            // Field length includes the function code byte, so one is subtracted to get the number
            // of types.
            int dataTypesCount = reply.Skip(DataStartIndex - 1).Take(1).First() - 1;
            // A field length of 3 gives 2 types at bytes 10 and 11; a field length of 0 gives -1,
            // which the byte cast turns into 255, so Take returns every byte left in the reply.
            var data = reply.Skip(DataStartIndex).Take((byte)dataTypesCount);

            // Each byte is cast to DataType without checking that it names a defined member.
            foreach (var item in data)
                retVal.Add((DataType)item);

            return retVal;
        }

        /// <summary>
        /// Unlike the non-fixed parse, the full field length is taken as the type count with no
        /// subtraction.
        /// </summary>
        public static List<DataType> ParseDataTypeConfigFixedReply(List<byte> reply)
        {
            List<DataType> retVal = new List<DataType>();
            // A field length of 3 reads three bytes from index 10; Take stops early if the reply
            // ends sooner.
            byte dataTypesCount = reply.Skip(DataStartIndex - 1).Take(1).First();
            var data = reply.Skip(DataStartIndex).Take(dataTypesCount);

            // Each byte becomes one DataType in reply order, with no check for undefined values.
            foreach (var item in data)
                retVal.Add((DataType)item);

            return retVal;
        }
        #endregion
    }
}
