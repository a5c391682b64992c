/*
 * Exercises the device protocol library end to end. Command builders are compared byte by byte
 * with expected frames, and replies made by Frames go through Parser and Packet for framing,
 * checksum and ACK. The reply and data decoders are then checked against the values put into those
 * frames. Data tests build frames of code, length and bytes fields and check both the decoded
 * fields and the flattened double arrays. The one test that changes the current culture restores
 * it before returning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TALVEVEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The protocol library as the program's Comms uses it: builders for what it sends, Parser and
    /// Packet for what comes back, then the reply and data decoders.
    /// </summary>
    public class ProtocolTests
    {
        /// <summary>
        /// Command-type bytes passed to Frames.Reply, so each reply is framed for the Base or IMU
        /// group.
        /// </summary>
        const byte Base = (byte)Packet.CommandType.Base;
        const byte Imu = (byte)Packet.CommandType.IMU;

        [Fact]
        public void IdentityRead_SerialNumberReplyIsFramedCheckedAndParsed()
        {
            // Eight bytes: 4 header bytes, the 2 payload bytes the length byte gives, and 2
            // checksum bytes.
            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x01, 0x02, 0x06, 0x00, 0x53, 0x2D }, BaseCommands.BuildGetDeviceSN());

            var reply = Frames.Reply(Base, (byte)BaseOutput.GetDeviceSN, Encoding.ASCII.GetBytes("A1234567        "));
            var parser = new Parser();
            // The first 9 bytes end inside the payload (4 header bytes plus the ACK field and
            // code), so no frame is complete and nothing is returned; the next call must complete
            // that same frame.
            Assert.Empty(parser.Parse(reply.Take(9).ToArray()));
            var frame = Assert.Single(parser.Parse(reply.Skip(9).ToArray()));

            Assert.Equal(reply, frame);
            Assert.True(Packet.VerifyCheckSum(frame));
            Assert.Equal(Packet.CommandType.Base, Packet.GetCommandType(frame));
            Assert.Equal(ACKCode.OK, Packet.ProcessACK(frame));
            Assert.Equal(BaseOutput.GetDeviceSN, BaseCommands.GetCommandCode(frame));
            // True drops the trailing spaces of the padded 16-character field; false returns it as
            // sent.
            Assert.Equal("A1234567", BaseCommands.ParseDeviceSetting(frame, true));
            Assert.Equal("A1234567        ", BaseCommands.ParseDeviceSetting(frame, false));

            var commands = Frames.Reply(Base, (byte)BaseOutput.GetDeviceCommands, 0x01, 0x05, 0x02, 0x0C);
            // Each pair of data bytes becomes four hex digits, so 01 05 gives "0105".
            Assert.Equal(new[] { "0105", "020C" }, BaseCommands.ParseDeviceStructures(commands));
        }

        [Fact]
        public void ImuSettings_BuildersSetFunctionCodeAndLengths()
        {
            var baud = IMUCommands.BuildBaudRateConfig(FunctionCodes.Use, 921600);
            // Take(11) is the header plus the 7 payload bytes; indexes 7 to 10 hold the rate
            // big-endian, 0x000E1000 being 921600.
            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x02, 0x07, 0x01, 0x05, 0x01, 0x00, 0x0E, 0x10, 0x00 }, baud.Take(11));
            // 13 is 4 header bytes, 7 payload bytes and 2 checksum bytes.
            Assert.Equal(13, baud.Count);
            Assert.True(Packet.VerifyCheckSum(baud));

            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x02, 0x04, 0x08, 0x02, 0x02, 0x02 },
                IMUCommands.BuildGyroRangeConfig(FunctionCodes.Request, GyroRange.G240).Take(8));

            var types = new List<DataType> { DataType.ScaledGyro, DataType.TimeStamp };
            // The two types appear as 0x82 and 0x88; the older builder puts one more byte before
            // them than the fixed one, so its length byte is 6 against 5.
            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x02, 0x06, 0x05, 0x03, 0x01, 0x00, 0x82, 0x88 },
                IMUCommands.BuildDataTypesConfig(FunctionCodes.Use, types).Take(10));
            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x02, 0x05, 0x0C, 0x03, 0x01, 0x82, 0x88 },
                IMUCommands.BuildDataTypesConfigFixed(FunctionCodes.Use, types).Take(9));
        }

        [Fact]
        public void ImuSettings_EachReplyParserReadsItsValue()
        {
            // Two big-endian bytes: 0x03E8 is 1000.
            Assert.Equal((ushort)1000, IMUCommands.ParseInternalRate(Frames.Reply(Imu, (byte)IMUOutput.GetInternalRate, 0x03, 0xE8)));
            Assert.Equal((ushort)4, IMUCommands.ParseSampleRateReply(Frames.Reply(Imu, (byte)IMUOutput.SampleRateConfig, 0x00, 0x04)));
            // Four big-endian bytes: 0x00070800 is 460800.
            Assert.Equal(460800u, IMUCommands.ParseBaudRateReply(Frames.Reply(Imu, (byte)IMUOutput.BaudRateConfig, 0x00, 0x07, 0x08, 0x00)));
            Assert.Equal(GyroRange.G480, IMUCommands.ParseGyroRangeConfigReply(Frames.Reply(Imu, (byte)IMUOutput.GyroRangeConfig, 0x03)));
            // The accel parser also reads the aux accel reply.
            Assert.Equal(AccelRange.A8, IMUCommands.ParseAccelRangeConfigReply(Frames.Reply(Imu, (byte)IMUOutput.AuxAccelRangeConfig, 0x02)));
            Assert.Equal(FilterCode.F50, IMUCommands.ParseFilterConfigReply(Frames.Reply(Imu, (byte)IMUOutput.FilterConfig, 0x02)));
            Assert.Equal((byte)1, IMUCommands.ParseDataOnOffReply(Frames.Reply(Imu, (byte)IMUOutput.DataOnOff, 0x01)));
            Assert.Equal((byte)0, IMUCommands.ParseTriggerModeOnOffReply(Frames.Reply(Imu, (byte)IMUOutput.TriggerModeOnOff, 0x00)));

            // With three type bytes the older parser returns two types, the fixed one all three,
            // including 0x88.
            var reply = Frames.Reply(Imu, (byte)IMUOutput.DataTypesConfigFixed, 0x82, 0x84, 0x88);
            Assert.Equal(IMUOutput.DataTypesConfigFixed, IMUCommands.GetCommandCode(reply));
            // The older form counts the function code in the field length, the fixed form does not.
            Assert.Equal(new[] { DataType.ScaledGyro, DataType.DeltaTheta }, IMUCommands.ParseDataTypeConfigReply(reply));
            Assert.Equal(new[] { DataType.ScaledGyro, DataType.DeltaTheta, DataType.TimeStamp }, IMUCommands.ParseDataTypeConfigFixedReply(reply));
        }

        [Fact]
        public void Framing_DropsGarbageAndKeepsFramesWhole()
        {
            var reply = Frames.Reply(Base, (byte)BaseOutput.GetDeviceFW, Encoding.ASCII.GetBytes("R_1_1_0"));
            var parser = new Parser();
            // Three leading bytes that begin no frame; they must be counted in LostBytes while
            // both back-to-back copies of the reply come out whole.
            var stream = new List<byte> { 0x00, 0xA5, 0x13 };
            stream.AddRange(reply);
            stream.AddRange(reply);

            var frames = parser.Parse(stream.ToArray());

            Assert.Equal(3, parser.LostBytes);
            Assert.Equal(2, frames.Count);
            Assert.All(frames, f => Assert.Equal(reply, f));
        }

        [Fact]
        public void Framing_CorruptedByteFailsChecksum()
        {
            var reply = Frames.Reply(Base, (byte)BaseOutput.GetDeviceCal, Encoding.ASCII.GetBytes("2021-03-04"));
            // Data starts at index 10 after the ACK field, code and length, so index 12 is the
            // third data byte; flipping one bit must fail the checksum.
            reply[12] ^= 0x01;

            Assert.False(Packet.VerifyCheckSum(reply));
        }

        [Fact]
        public void Framing_NackGivesItsCodeAndText()
        {
            var ack = Frames.ReplyWithAck(Imu, (byte)IMUOutput.FilterConfig, ACKCode.OK);
            var nack = Frames.ReplyWithAck(Imu, (byte)IMUOutput.FilterConfig, ACKCode.UnknownStructure);
            // 9 is not a named ACKCode, so the text falls back to the unknown-code message.
            var unknown = Frames.ReplyWithAck(Imu, (byte)IMUOutput.FilterConfig, (ACKCode)9);

            Assert.Equal("ACK", Packet.ProcessACKText(ack));
            Assert.Equal(ACKCode.UnknownStructure, Packet.ProcessACK(nack));
            Assert.Equal("NACK - Unknown Structure", Packet.ProcessACKText(nack));
            Assert.Equal("NACK - Unknown Error Code", Packet.ProcessACKText(unknown));
        }

        /// <summary>
        /// Time of week as a big-endian double (BitConverter bytes reversed, which assumes a
        /// little-endian host), then week and flags as 16-bit values, high byte first.
        /// </summary>
        static byte[] TimeStampField(double timeOfWeek, ushort week, ushort flags)
        {
            return BitConverter.GetBytes(timeOfWeek).Reverse()
                .Concat(new[] { (byte)(week >> 8), (byte)week, (byte)(flags >> 8), (byte)flags }).ToArray();
        }

        [Fact]
        public void DataPacket_DecodesFieldsTimeStampAndFlags()
        {
            // The time stamp goes into TimeStamp rather than Data, which is why Data holds only
            // the other two fields.
            var frame = Frames.Data(((byte)DataType.TimeStamp, TimeStampField(86400.5, 2000, 0x0C)),
                                    ((byte)DataType.DeltaTheta, Frames.BigEndian(1.5f, -2.25f, 3f)),
                                    ((byte)DataType.ScaledTemperature, Frames.BigEndian(25f)));

            var data = IMUData.ProcessDataMessage(frame);

            Assert.Equal(2000, data.TimeStamp.WeekNumber);
            Assert.Equal(86400.5, data.TimeStamp.TimeOfWeek);
            Assert.Equal(new[] { (int)DataType.DeltaTheta, (int)DataType.ScaledTemperature }, data.Data.Select(d => d.Code));
            Assert.Equal(new[] { 1.5f, -2.25f, 3f }, data.Data[0].Data);
            // Field values in order, then week, time of week and flags, 0x0C being 12.
            Assert.Equal(new double[] { 1.5, -2.25, 3, 25, 2000, 86400.5, 12 }, data.ToDoubles());

            // The indicator tests in Comms.
            ushort flags = data.TimeStamp.Flags;
            Assert.True((flags & TimeStampFlags.GPS1PPS) == TimeStampFlags.GPS1PPS);
            Assert.True((flags & TimeStampFlags.GPSValid) == TimeStampFlags.GPSValid);
            Assert.False((flags & TimeStampFlags.BuiltInTest) == TimeStampFlags.BuiltInTest);

            var culture = CultureInfo.CurrentCulture;
            // Invariant culture fixes the date and number format of the expected text; the finally
            // block puts the old culture back for other tests.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Week 2000 plus 86400.5 seconds renders as this date with the half second kept,
                // then each value with nine decimals padded to 20 characters, then the flags.
                Assert.Equal("05/07/2018 00:00:00.5000000  " + "1.500000000".PadLeft(20) + "-2.250000000".PadLeft(20)
                    + "3.000000000".PadLeft(20) + "25.000000000".PadLeft(20) + " 12", data.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void DataPacket_WithoutTimeStampHasNoTimeValues()
        {
            var data = IMUData.ProcessDataMessage(Frames.Data(((byte)DataType.ScaledGyro, Frames.BigEndian(1f, 2f, 3f))));

            Assert.Null(data.TimeStamp);
            // Without a time-stamp field no week, time or flags are appended.
            Assert.Equal(new double[] { 1, 2, 3 }, data.ToDoubles());
        }

        [Fact]
        public void DataPacket_MS3020RawGivesSensorTypesInOrder()
        {
            // Values 0 to 33, so each decoded value equals its index and order can be read off
            // directly.
            var raw = Enumerable.Range(0, 34).Select(i => (float)i).ToArray();
            var values = IMUData.ProcessData(Frames.Data(((byte)DataType.MS3020Raw, Frames.BigEndian(raw))));

            // 6+5+5+3+3+4+3+5 makes 34 sensor slots, one per raw value.
            var expected = Enumerable.Repeat(SensorType.GyroX, 6).Concat(Enumerable.Repeat(SensorType.GyroY, 5))
                .Concat(Enumerable.Repeat(SensorType.GyroZ, 5)).Concat(Enumerable.Repeat(SensorType.AccelX, 3))
                .Concat(Enumerable.Repeat(SensorType.AccelY, 3)).Concat(Enumerable.Repeat(SensorType.AccelZ, 4))
                .Concat(Enumerable.Repeat(SensorType.Temp, 3))
                .Concat(new[] { SensorType.Ignore, SensorType.MagX, SensorType.MagY, SensorType.MagZ, SensorType.Pressure });
            Assert.Equal(expected, values.Data.Select(d => d.Type));
            Assert.Equal(raw.Select(f => (double)f), values.GetAllSensorData());
            // The Temp slots hold 26, 27 and 28, and Pressure is the last slot, 33.
            Assert.Equal(27.0, values.GetSensorValue(SensorType.Temp));
            Assert.Equal(33.0, values.GetSensorValue(SensorType.Pressure));
            // A sensor type with no slot gives null.
            Assert.Null(values.GetSensorValue(SensorType.Voltage));
        }

        [Fact]
        public void DataPacket_UnknownFieldKeepsItsCodeAndNoValues()
        {
            var data = IMUData.ProcessDataMessage(Frames.Data((0xF7, new byte[] { 1, 2, 3, 4 }),
                                                              ((byte)DataType.ScaledTemperature, Frames.BigEndian(20f))));

            // An unknown code keeps its code with no values, and its length byte lets the next
            // field still decode.
            Assert.Equal(0xF7, data.Data[0].Code);
            Assert.Empty(data.Data[0].Data);
            Assert.Equal(new[] { 20f }, data.Data[1].Data);
        }

        [Fact]
        public void Ahrs_DecodesListedCodesAndFlattens()
        {
            var frame = Frames.Data(((byte)BaseOutput.GYRO, Frames.BigEndian(1f, 2f, 3f)),
                                    (0xF7, new byte[] { 9, 9 }),
                                    ((byte)BaseOutput.AUX_GYRO, Frames.BigEndian(4f, 5f, 6f)));

            var fields = AHRSData.ProcessDataMessage(frame);

            Assert.Equal(new[] { 1f, 2f, 3f }, fields[0].Data);
            Assert.Equal(0xF7, fields[1].Code);
            Assert.Empty(fields[1].Data);
            // ProcessData flattens only the listed codes, so the unknown field adds nothing.
            Assert.Equal(new double[] { 1, 2, 3, 4, 5, 6 }, AHRSData.ProcessData(frame));
        }

        [Fact]
        public void GpsTime_RoundTripsAndBuildsTimestampCommand()
        {
            var date = new DateTime(2021, 3, 4, 5, 6, 7, 250);

            var gps = GPStime.DateTimeToGPS(date);

            // Converting back must give the same instant, milliseconds included.
            Assert.Equal(2147u, gps.WeekNumber);
            Assert.Equal(date, GPStime.GPStoDateTime((int)gps.WeekNumber, gps.Seconds));
            // Take(12) is the 4 header bytes and the 8 payload bytes, leaving out the checksum.
            Assert.Equal(new byte[] { 0xA5, 0xA5, 0x01, 0x08, 0x09, 0x06, 0x08, 0x63, 0x00, 0x05, 0x8D, 0xBF },
                BaseCommands.BuildGPSCorrelationTimestamp((ushort)gps.WeekNumber, (uint)gps.Seconds).Take(12));
        }
    }
}
