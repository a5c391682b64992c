using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TALVEVEX
{
    public class DataPacket
    {
        public List<SensorData> Data { get; set; }
        public TimeStamp TimeStamp { get; set; }

        /// <summary>
        /// Returns every sensor value in field order, then the week number, time of week and flags
        /// if a timestamp is present. Without a timestamp the row is three entries shorter.
        /// </summary>
        public List<double> ToDoubles()
        {
            List<double> toReturn = new List<double>();
            foreach (var sensorData in this.Data)
            {
                foreach (float item in sensorData.Data)
                    toReturn.Add(item);
            }

            if (this.TimeStamp != null)
            {
                toReturn.Add(this.TimeStamp.WeekNumber);
                toReturn.Add(this.TimeStamp.TimeOfWeek);
                toReturn.Add(this.TimeStamp.Flags);
            }
            return toReturn;
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            if (this.TimeStamp != null)
            {
                DateTime dt = GPStime.GPStoDateTime(this.TimeStamp.WeekNumber, this.TimeStamp.TimeOfWeek);
                builder.Append(dt.ToString("MM/dd/yyyy HH:mm:ss.fffffff")).Append("  ");
            }

            foreach (var sensorData in this.Data)
            {
                foreach (float item in sensorData.Data)
                    builder.Append(string.Format("{0,20:0.000000000}", item));
            }

            if (this.TimeStamp != null)
            {
                builder.Append(" ").Append(this.TimeStamp.Flags.ToString());
            }
            return builder.ToString();
        }
    }
}
