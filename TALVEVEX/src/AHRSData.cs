/*
 * Decodes a received message payload into a list of sensor readings. ProcessDataMessage cuts the
 * payload into code-and-length fields. ProcessDataField turns each field into a SensorData, adding
 * three big-endian floats for the output codes it recognises. ProcessData flattens all readings
 * into one list of doubles, keeping field order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALVEVEX;

namespace TALVEVEX
{
    public class AHRSData
    {
        public static List<SensorData> ProcessDataMessage(List<byte> msg)
        {
            List<SensorData> sensorDataList = new List<SensorData>();


            int index = Packet.HeaderSize;
            int dataSize = msg[Packet.PayloadSize_IDX];

            while( dataSize > 0)
            {
                // Each field is a code byte, a length byte and that many data bytes, so its full
                // size is the length byte plus 2; a length byte of 12 gives a 14-byte field.
                int size = msg[index + 1] + 2;

                byte[] field = new byte[size];



                Array.Copy(msg.ToArray(), index, field, 0, size);



                // The loop ends only when the payload length is used up; a field running past the
                // declared length leaves dataSize negative and exits, while a zero length ends
                // at once with an empty list.
                dataSize  -= size;
                index += size;


                sensorDataList.Add(ProcessDataField(field));

            }

            return sensorDataList;
        }


        public static List<double> ProcessData(List<byte> msg)
        {
           
           List<SensorData> sensorDataList = ProcessDataMessage(msg);
           List<double> allDataList = new List<double>();

           foreach (var data in sensorDataList)
           {
               foreach (var item in data.Data)
               {
                   allDataList.Add(item);
               }


           }

            return allDataList;
        }


       public static SensorData ProcessDataField(byte[] field)
        {
            SensorData data = new SensorData();

            data.Code = field[0];

            switch (field[0])
            {

                case (byte)BaseOutput.DELTA_ANGLE:

                case (byte)BaseOutput.DELTA_VELOCITY:

                case (byte)BaseOutput.MAGNETOMETER:

                case (byte)BaseOutput.GYRO:

                case (byte)BaseOutput.ACCEL:

                case (byte)BaseOutput.DELTA_ORIENTATION:

                case (byte)BaseOutput.COARSE_ORIENTATION:

                case (byte)BaseOutput.INSOLUTION:

                case (byte)BaseOutput.AUX_MAGNETOMETER:

                case (byte)BaseOutput.AUX_GYRO:

                case (byte)BaseOutput.AUX_ACCEL:


                    // The field must hold at least 14 bytes (code, length, then three 4-byte
                    // floats at offsets 2, 6 and 10), or Array.Copy throws.
                    const int dataSetCount = 3;
                    
                    for (int i = 0; i < dataSetCount; i++)
                    {
                        byte[] floatBytes = new byte[4];

                        Array.Copy(field, 2 + i * 4, floatBytes, 0, 4);

                        data.Data.Add(Packet.ProcessBigEndianFloat(floatBytes));
                    }
                    
                    break;

                // For any other code this method sets only Code on the returned SensorData.
                default:
                    break;
            }
         
            return data;
        }

    }
}
