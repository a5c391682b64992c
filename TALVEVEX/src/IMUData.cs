/*
 * Decodes binary IMU messages in two stages. ProcessDataMessage walks the payload as a run of
 * code/length/value fields. It stores a timestamp field on the packet and passes every other field
 * to ProcessDataField, which reads its bytes as big-endian floats, 16-bit integers or single
 * bytes, depending on the code byte. ProcessData runs that parse and tags each decoded value with
 * a SensorType chosen by the field's DataType, building a DataPacketValues list. All methods are
 * static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TALVEVEX
{
    public class IMUData
    {
        /// <summary>
        /// Each field starts with a code byte, then a length byte, then that many value bytes, and
        /// fields follow one another from Packet.HeaderSize onward. The loop keeps consuming fields
        /// until the payload byte count reaches zero or goes below it.
        /// </summary>
        public static DataPacket ProcessDataMessage(List<byte> msg)
        {
            DataPacket dp = new DataPacket();
            // DataPacket shows no constructor, so this list would otherwise be null, and the loop
            // below appends to it.
            dp.Data = new List<SensorData>();

            // Only one byte is read from a List<byte>, so the total field bytes can be at most
            // 255.
            int dataSize = msg[Packet.PayloadSize_IDX];

            int offset = Packet.HeaderSize;
            while (dataSize > 0)
            {
                // The size counts the code and length bytes plus the value bytes. A length byte of
                // 12 gives 14 bytes: the code at offset, the length at offset + 1 and 12 value
                // bytes, which is three floats.
                int size = msg[offset + 1] + 2;
                byte[] field = new byte[size];
                // The field is copied out so that decoders can index it from 0, with the code at
                // [0] and the length at [1]. Array.Copy throws ArgumentException if a length byte
                // runs past the end of the message.
                Array.Copy(msg.ToArray(), offset, field, 0, size);

                // Both counters move on before decoding, so the next pass starts at the following
                // code byte. For example, a payload size of 28 holding two 14-byte fields ends
                // after two passes with dataSize at 0.
                dataSize -= size;
                offset += size;
                
                // A timestamp field goes onto the packet instead of into Data, so a message with
                // several timestamps keeps only the last. Every other code goes through
                // ProcessDataField, including codes it does not recognise.
                if (field[0] == (byte)DataType.TimeStamp)
                    dp.TimeStamp = new TimeStamp(field);
                else
                    dp.Data.Add(IMUData.ProcessDataField(field));
            }

            return dp;
        }

        /// <summary>
        /// Values are appended in field order, and within a field in index order. Entries tagged
        /// Ignore are still appended, so each value keeps its position in the output. Most cases
        /// read fixed indices, so a field with fewer values than its case reads makes the list
        /// indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static DataPacketValues ProcessData(List<byte> msg)
        {
            DataPacketValues dp = new DataPacketValues();

            // Only the sensor fields of the parsed packet are used here; its TimeStamp is not
            // carried into the result.
            DataPacket data = ProcessDataMessage(msg);
            
            foreach (SensorData SensorData in data.Data)
            {
                // The int code is cast directly to DataType, so a case matches only when the enum
                // value equals the field's code byte. Codes with no matching case fall to default
                // and add nothing.
                switch ((DataType)SensorData.Code)
                {
                    // Delta theta, delta velocity, scaled aux accel and high-G delta velocity each
                    // add their first three values as Ignore entries. Any further values in those
                    // fields are dropped.
                    case DataType.DeltaTheta:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[2]));
                        break;
                    case DataType.DeltaVelocity:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[2]));
                        break;
                    // Scaled gyro, accel and mag each map indices 0, 1 and 2 to the X, Y and Z
                    // axis of that sensor. Values after index 2 are dropped.
                    case DataType.ScaledGyro:
                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[2]));
                        break;
                    case DataType.ScaledAccel:
                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[2]));
                        break;
                    case DataType.ScaledAuxAccel:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[2]));
                        break;
                    case DataType.HighGDeltaVelocity:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[2]));
                        break;
                    case DataType.ScaledMag:
                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[2]));
                        break;
                    // Temperature, pressure, serial number and CBIT1 each add only their first
                    // value. When the decoded field holds several values, the rest are dropped.
                    case DataType.ScaledTemperature:
                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[0]));
                        break;
                    case DataType.ScaledPressure:
                        dp.Data.Add(new Data(SensorType.Pressure, SensorData.Data[0]));
                        break;
                    case DataType.SerialNumber:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        break;
                    case DataType.CBIT1:
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[0]));
                        break;
                    // ToroRaw fields are decoded by ProcessDataField but add no entries here. The
                    // same holds for the TimeStamp, SensorOverRange, IAMRaw and MS3013RawOld cases
                    // further down.
                    case DataType.ToroRaw:
                        break;
                    // The MS3030Raw, MS3025Raw and MS3025RawRev2 layouts share one map. Indices
                    // 0-2 are gyro X/Y/Z, 3-5 accel, 6-8 mag and 9 temperature, and every value
                    // from 10 onward is tagged Ignore. A 14-value field therefore gives 10 tagged
                    // entries plus 4 Ignore, and a field with fewer than 10 values throws.
                    case DataType.MS3030Raw:
                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[2]));
                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[3]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[4]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[5]));
                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[6]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[7]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[8]));
                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[9]));
                        for (int i = 10; i < SensorData.Data.Count(); i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        break;
                    case DataType.MS3025Raw:
                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[2]));
                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[3]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[4]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[5]));
                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[6]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[7]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[8]));
                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[9]));
                        for (int i = 10; i < SensorData.Data.Count(); i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));

                        break;
                    case DataType.MS3025RawRev2:
                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[2]));
                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[3]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[4]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[5]));
                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[6]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[7]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[8]));
                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[9]));
                        for (int i = 10; i < SensorData.Data.Count(); i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        break;
                    // A fixed layout of at least 34 values. Gyro X takes indices 0-5 (six values),
                    // gyro Y 6-10 and gyro Z 11-15 (five each), accel X 16-18 and Y 19-21 (three
                    // each) and accel Z 22-25 (four). Values past index 33 are dropped.
                    case DataType.MS3020Raw:
                        for (int i = 0; i < 6; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));
                        for (int i = 6; i < 11; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));
                        for (int i = 11; i < 16; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 16; i < 19; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 19; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 22; i < 26; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        // Indices 26 to 28 are temperature. Index 29 is tagged Ignore, and
                        // magnetometer values start at 30.
                        for (int i = 26; i < 29; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[29]));

                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[30]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[31]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[32]));

                        dp.Data.Add(new Data(SensorType.Pressure, SensorData.Data[33]));

                        break;
                    // Uses the same first ten positions as the MS3030Raw map, then tags indices
                    // 10-15 as Voltage. The field needs at least 16 values, and any beyond index
                    // 15 are dropped.
                    case DataType.MS3050Raw:
                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[0]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[1]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[2]));

                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[3]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[4]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[5]));

                        dp.Data.Add(new Data(SensorType.MagX, SensorData.Data[6]));
                        dp.Data.Add(new Data(SensorType.MagY, SensorData.Data[7]));
                        dp.Data.Add(new Data(SensorType.MagZ, SensorData.Data[8]));

                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[9]));

                        for (int i = 10; i < 16; ++i)
                            dp.Data.Add(new Data(SensorType.Voltage, SensorData.Data[i]));
                        break;
                    // Reads exactly 99 values. Only index 15 is tagged Temp; the 15 values before
                    // it and the 83 after it (16-98) are Ignore.
                    case DataType.MS3050Individual:
                        for (int i = 0; i < 15; ++i)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));

                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[15]));

                        for (int i = 16; i < 99; ++i)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        break;
                    // Keeps only the first 80 values, all as Ignore, so the field must hold at
                    // least 80.
                    case DataType.MS3050ZGyros:

                        for (int i = 0; i < 80; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        }

                        break;
                    // Both BIT layouts copy every value as Ignore, so any field length works,
                    // including an empty one.
                    case DataType.MS3025BitGyro:
                        for (int i = 0; i < SensorData.Data.Count; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        }
                        break;
                    case DataType.MS3025BitAccelTemp:
                        for (int i = 0; i < SensorData.Data.Count; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        }
                        break;
                    // Reads 120 values in three equal blocks of 40: indices 0-39 are gyro X, 40-79
                    // gyro Y and 80-119 gyro Z.
                    case DataType.MS3050Gyros:

                        for (int i = 0; i < 40; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));
                        }
                        for (int i = 40; i < 80; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));
                        }
                        for (int i = 80; i < 120; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));
                        }
                        break;
                    // Reads 28 values: indices 0-23 are gyro Z and 24-25 temperature, then one
                    // more gyro Z at 26 and one more temperature at 27.
                    case DataType.RevolveG2:
                        for (int i = 0; i < 24; ++i)
                        {
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));
                        }
                        for (int i = 24; i < 26; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[26]));
                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[27]));
                        break;
                    // Positions are counted from the end, so the number of leading values can
                    // vary. The last seven values are gyro X/Y/Z, accel X/Y/Z and temperature, and
                    // everything before them is Ignore. With 20 values, 0-12 are Ignore, 13-15
                    // gyro, 16-18 accel and 19 temperature. With fewer than seven values the index
                    // goes negative and throws.
                    case DataType.MS3011Raw:
                        for (int i = 0; i < SensorData.Data.Count() - 7; i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));

                        dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[SensorData.Data.Count() - 7]));
                        dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[SensorData.Data.Count() - 6]));
                        dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[SensorData.Data.Count() - 5]));

                        dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[SensorData.Data.Count() - 4]));
                        dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[SensorData.Data.Count() - 3]));
                        dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[SensorData.Data.Count() - 2]));

                        dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[SensorData.Data.Count() - 1]));
                        break;
                    // Reads 25 values: gyro X at 0-6 (seven), gyro Y at 7-12 (six), gyro Z at
                    // 13-19 (seven), one accel each for X, Y and Z at 20-22, and two temperatures
                    // at 23-24. Each single-iteration loop reads exactly one index.
                    case DataType.MS3010Raw:
                        for (int i = 0; i < 7; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 7; i < 13; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 13; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));

                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));

                        for (int i = 22; i < 23; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 23; i < 25; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        break;
                    // Both gyro-only codes copy every value as Ignore, whatever the count.
                    case DataType.MS3012Gyros:
                    case DataType.MS3013YGyros:

                        foreach (float f in SensorData.Data)
                            dp.Data.Add(new Data(SensorType.Ignore, f));
                        break;
                    // Reads 27 values. Indices 0-19 use the same 7/6/7 gyro split as MS3010Raw.
                    // Two accel X/Y/Z triads follow at 20-22 and 23-25, so each accel axis appears
                    // twice, and the temperature is at 26.
                    case DataType.MS3012Raw:
                        for (int i = 0; i < 7; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 7; i < 13; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 13; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));


                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));

                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));

                        for (int i = 22; i < 23; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));


                        for (int i = 23; i < 24; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));

                        for (int i = 24; i < 25; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));

                        for (int i = 25; i < 26; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));


                        for (int i = 26; i < 27; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        break;
                    // Reads 22 values: six each of gyro X (0-5), Y (6-11) and Z (12-17), accel
                    // X/Y/Z at 18-20 and temperature at 21.
                    case DataType.MS3012_3Raw:
                        for (int i = 0; i < 6; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 6; i < 12; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 12; i < 18; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 18; i < 19; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 19; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        break;
                    // Follows the MS3012Raw map for indices 0-26, then tags 18 more values (27-44)
                    // as Ignore, so 45 values are required.
                    case DataType.MS3013C_Raw:
                        for (int i = 0; i < 7; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));
                        for (int i = 7; i < 13; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));
                        for (int i = 13; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 22; i < 23; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 23; i < 24; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 24; i < 25; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 25; i < 26; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));


                        for (int i = 26; i < 27; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        for (int i = 27; i < 27 + 18; i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));


                        break;
                    // Reads 56 values: ten each of gyro X/Y/Z at 0-29, two accel triads at 30-32
                    // and 33-35, temperatures at 36 and 37, and 18 Ignore values at 38-55.
                    case DataType.MS3014Raw:
                        for (int i = 0; i < 10; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 10; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 20; i < 30; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 30; i < 31; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 31; i < 32; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 32; i < 33; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 33; i < 34; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 34; i < 35; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 35; i < 36; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 36; i < 37; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        for (int i = 37; i < 38; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));


                        for (int i = 38; i < 38 + 18; i++)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        break;
                    // Matches MS3014Raw for indices 0-37 but has no Ignore tail. It needs 38
                    // values, and any further values are dropped.
                    case DataType.MS3013Raw:
                        for (int i = 0; i < 10; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 10; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 20; i < 30; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 30; i < 31; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 31; i < 32; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 32; i < 33; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 33; i < 34; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 34; i < 35; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 35; i < 36; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 36; i < 37; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        for (int i = 37; i < 38; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        break;
                    // Uses the same 22-value map as MS3012_3Raw.
                    case DataType.MS3005Raw:
                        for (int i = 0; i < 6; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 6; i < 12; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 12; i < 18; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 18; i < 19; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 19; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        break;
                    // Applies the MS3005Raw map to indices 0-21, then tags 18 more values (22-39)
                    // as Temp, which makes 40 values in all.
                    case DataType.MS3006Raw:
                        for (int i = 0; i < 6; ++i)
                            dp.Data.Add(new Data(SensorType.GyroX, SensorData.Data[i]));

                        for (int i = 6; i < 12; ++i)
                            dp.Data.Add(new Data(SensorType.GyroY, SensorData.Data[i]));

                        for (int i = 12; i < 18; ++i)
                            dp.Data.Add(new Data(SensorType.GyroZ, SensorData.Data[i]));

                        for (int i = 18; i < 19; ++i)
                            dp.Data.Add(new Data(SensorType.AccelX, SensorData.Data[i]));
                        for (int i = 19; i < 20; ++i)
                            dp.Data.Add(new Data(SensorType.AccelY, SensorData.Data[i]));
                        for (int i = 20; i < 21; ++i)
                            dp.Data.Add(new Data(SensorType.AccelZ, SensorData.Data[i]));

                        for (int i = 21; i < 22; ++i)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));

                        for (int i = 22; i < 22 + 18; i++)
                            dp.Data.Add(new Data(SensorType.Temp, SensorData.Data[i]));
                        break;
                    // Copies every value as Ignore, so the field may have any length.
                    case DataType.MS_BMI_EVAL:
                        for (int i = 0; i < SensorData.Data.Count; ++i)
                            dp.Data.Add(new Data(SensorType.Ignore, SensorData.Data[i]));
                        break;
                    case DataType.TimeStamp:
                        break;
                    case DataType.SensorOverRange:
                        break;
                    case DataType.IAMRaw:
                        break;
                    case DataType.MS3013RawOld:
                        break;
                    default:
                        break;
                }
            }


            return dp;
        }

        /// <summary>
        /// Reads field[1] / 4 big-endian floats starting at byte 2 and widens them to double.
        /// Integer division drops a partial float: a length byte of 14 gives three values from
        /// bytes 2-13 and skips the last two bytes.
        /// </summary>
        private static List<double> ParseFloats(byte[] field)
        {
            List<double> ret = new List<double>();

            int N = field[1] / 4;

            for (int i = 0; i < N; ++i)
            {
                byte[] intField = new byte[4];
                Array.Copy(field, 2 + i * 4, intField, 0, 4);
                ret.Add(Packet.ProcessBigEndianFloat(intField));
            }

            return ret;
        }

        /// <summary>
        /// Process a single IMU data field
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static SensorData ProcessDataField(byte[] field)
        {
            // Code is set before the switch, so even an unrecognised field comes back with its
            // code and an empty value list.
            SensorData data = new SensorData();

            data.Code = field[0];

            switch (field[0])
            {
                // These codes read field[1] / 4 big-endian 32-bit floats, the first at bytes 2-5.
                // A length of 12 gives three floats from bytes 2-5, 6-9 and 10-13. When the length
                // is not a multiple of four, the leftover bytes are skipped.
                case 0x81:  // Delta Theta
                case 0x82:  // Delta Velocity
                case 0x83:  // High G Delta Velocity
                case 0x84:  // Scaled Gyro
                case 0x85:  // Scaled Accel
                case 0x86:  // Scaled Aux Accel
                case 0x87:  // Scaled Mag
                case 0x89:  // MS3030Raw
                case 0x8C:  // Serial Number
                case 0xB9:  // Raw MS3025
                    {
                        int N = field[1] / 4;

                        for (int i = 0; i < N; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xE1:  // CBIT1
                    {
                        // Builds a big-endian 32-bit value from bytes 2-5, so bytes 00 00 01 02
                        // give 258. The shifts work in int, so a first byte of 0x80 or more gives
                        // a negative number. Values above 2^24 may lose low bits when converted to
                        // float.
                        data.Data.Add((float)((field[2] << 24) + (field[3] << 16) + (field[4] << 8) + field[5]));
                        break;
                    }
                case 0x8B:  // Scaled Temperature
                    {
                        // Reads a single unsigned byte, so the value is a whole number from 0 to
                        // 255. The length byte is not consulted.
                        data.Data.Add((float)field[2]);
                        break;
                    }
                case 0x8A:  // Scaled pressure
                    {
                        // Always reads 12 big-endian 16-bit values from bytes 2-25, whatever the
                        // length byte says. The Int16 cast makes them signed: bytes 0xFF 0xFE sum
                        // to 65534 and read as -2.
                        for (int i = 0; i < 12; ++i)
                        {
                            data.Data.Add((float)(Int16)((field[2 + i * 2] << 8) + field[2 + i * 2 + 1]));
                        }

                        break;
                    }
                case 0xBB:  //  torouter
                    {
                        // Produces two values: the integer from bytes 2-5, built as for CBIT1,
                        // then a float from bytes 6-9.
                        data.Data.Add((float)((field[2] << 24) + (field[3] << 16) + (field[4] << 8) + field[5]));

                        byte[] intField = new byte[4];
                        Array.Copy(field, 6, intField, 0, 4);
                        data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        break;
                    }
                case 0xBC: //  iam
                    {
                        // Produces 12 values from two floats. The float at bytes 2-5 fills
                        // positions 0-2, zeros fill 3-8, and the float at bytes 6-9 fills 9-11.
                        byte[] intField = new byte[4];
                        Array.Copy(field, 2, intField, 0, 4);
                        float tmpFloat = Packet.ProcessBigEndianFloat(intField);
                        data.Data.Add(tmpFloat);
                        data.Data.Add(tmpFloat);
                        data.Data.Add(tmpFloat);
                        data.Data.Add(0);
                        data.Data.Add(0);
                        data.Data.Add(0);
                        data.Data.Add(0);
                        data.Data.Add(0);
                        data.Data.Add(0);

                        intField = new byte[4];
                        Array.Copy(field, 6, intField, 0, 4);
                        float tmpFloatB = Packet.ProcessBigEndianFloat(intField);
                        data.Data.Add(tmpFloatB);
                        data.Data.Add(tmpFloatB);
                        data.Data.Add(tmpFloatB);
                        break;
                    }
                case 0xAA:  // Mag
                    {
                        // Uses the same length-driven float decoding as the first group.
                        int N = field[1] / 4;

                        for (int i = 0; i < N; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xB2:  // 19 floats, 80 16 bit values
                    {
                        // Produces 99 values. The 19 floats take bytes 2-77, and the 80 signed
                        // 16-bit values start right after them at byte 78 (2 + 76) and end at byte
                        // 237, so the field must hold at least 238 bytes.
                        for (int i = 0; i < 19; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        for (int i = 0; i < 80; ++i)
                            data.Data.Add((float)(Int16)((field[i * 2 + 2 + 76] << 8) + field[i * 2 + 1 + 2 + 76]));

                        break;
                    }
                case 0xB1:  // 10 Gyro, 60 Gyro, 14 temp
                    {
                        // Produces 84 values: 10 floats at bytes 2-41, 60 signed 16-bit values at
                        // 42-161, and 14 floats from byte 162 (2 + 160, just past the 16-bit
                        // block) to byte 217.
                        for (int i = 0; i < 10; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        for (int i = 0; i < 60; ++i)
                            data.Data.Add((float)(Int16)((field[i * 2 + 2 + 40] << 8) + field[i * 2 + 1 + 2 + 40]));

                        for (int i = 0; i < 14; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4 + 160, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xB6:  // 10 Gyro, 60 Gyro, 16 temp
                    {
                        // Uses the 0xB1 layout except that 16 trailing floats are read, ending at
                        // byte 225, which gives 86 values.
                        for (int i = 0; i < 10; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        for (int i = 0; i < 60; ++i)
                            data.Data.Add((float)(Int16)((field[i * 2 + 2 + 40] << 8) + field[i * 2 + 1 + 2 + 40]));

                        for (int i = 0; i < 16; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4 + 160, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        break;
                    }
                case 0xB8:  // 10 Gyro, 36 Gyro, 12 temp
                    {
                        // Produces 58 values: 10 floats at bytes 2-41, 36 signed 16-bit values at
                        // 42-113, and 12 floats from byte 114 (2 + 112) to byte 161.
                        for (int i = 0; i < 10; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        for (int i = 0; i < 36; ++i)
                            data.Data.Add((float)(Int16)((field[i * 2 + 2 + 40] << 8) + field[i * 2 + 1 + 2 + 40]));

                        for (int i = 0; i < 12; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4 + 112, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }

                        break;
                    }
                case 0xAB:  // 16 temperature sensors
                case 0xB3:  // Sensor Temps
                    {
                        // Uses the same length-driven float decoding as the first group.
                        int N = field[1] / 4;

                        for (int i = 0; i < N; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xAF:  // Pack
                case 0xB4:  // 30 Accels
                case 0xB5:  // 18 Combo accels
                case 0xBE:  // Triad 18
                case 0xBF:  // BMO850
                case 0xC0:  // BMO885
                case 0xC1:  // BMO887
                case 0xC2:  // MS3013 Rev B
                case 0xC3:  // MS3010
                case 0xC4:  // MS3008
                case 0xC5:  // MS3013 Rev C
                case 0xC6:  // MS3012-3
                    {
                        // Every code in this group decodes field[1] / 4 floats from byte 2, so a
                        // length byte of 72 gives 18 values.
                        int N = field[1] / 4;

                        for (int i = 0; i < N; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xAC:  // 4 Gryos, 4 axis
                    {
                        int N = field[1] / 4;

                        // Reads a fixed 16 floats from bytes 2-65, whatever the length byte says,
                        // so the field must hold at least 66 bytes.
                        for (int i = 0; i < 16; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xB0:  //  80 16 bit gyros
                    {
                        // i is a byte offset that steps by 2, so 80 signed 16-bit values are read
                        // from bytes 2-161, whatever the length byte says.
                        for (int i = 0; i < 160; i += 2)
                        {
                            data.Data.Add((float)(Int16)((field[i + 2] << 8) + field[i + 1 + 2]));
                        }
                        break;
                    }
                case 0xBA:  //  36 16 bit gyros
                    {
                        // Reads a fixed 36 signed 16-bit values from bytes 2-73.
                        for (int i = 0; i < 72; i += 2)
                        {
                            data.Data.Add((float)(Int16)((field[i + 2] << 8) + field[i + 1 + 2]));
                        }
                        break;
                    }
                case 0xB7:  //  112 16 bit values
                    {
                        // Reads a fixed 112 signed 16-bit values from bytes 2-225.
                        for (int i = 0; i < 224; i += 2)
                        {
                            data.Data.Add((float)(Int16)((field[i + 2] << 8) + field[i + 1 + 2]));
                        }
                        break;
                    }
                case 0xAD:  // 80 Gyros
                    {
                        // Uses the same length-driven float decoding as the first group.
                        int N = field[1] / 4;

                        for (int i = 0; i < N; ++i)
                        {
                            byte[] intField = new byte[4];
                            Array.Copy(field, 2 + i * 4, intField, 0, 4);
                            data.Data.Add(Packet.ProcessBigEndianFloat(intField));
                        }
                        break;
                    }
                case 0xAE:  // 40 Combo Accel/Gyro
                    {
                        // The values here are 16-bit, so the count is field[1] / 2. A length of 80
                        // gives 40 signed values from bytes 2-81.
                        int N = field[1] / 2;

                        for (int i = 0; i < N; ++i)
                        {
                            data.Data.Add((float)(Int16)((field[2 + i * 2] << 8) + field[2 + i * 2 + 1]));
                        }
                        break;
                    }
                default:
                    // The unknown code is printed in decimal and the field is returned with no
                    // values. ProcessDataMessage still moves on to the next field, because it has
                    // already advanced past this one.
                    Console.WriteLine("Unknown field type {0}", field[0]);
                    break;
            }


            return data;
        }
    }
}
