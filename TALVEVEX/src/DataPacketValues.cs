/*
 * Holds decoded readings as Data pairs of SensorType and value, and DataPacketValues can average
 * the readings of one type or return every value in list order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TALVEVEX
{
	public enum SensorType { GyroX,GyroY,GyroZ,
		AccelX,AccelY,AccelZ,
		MagX,MagY,MagZ,
		Temp,Pressure,Voltage,Ignore};

    public class DataPacketValues {

        public List<Data> Data { get;  set; } = new List<Data>();

        /// <summary>
        /// Averages all values of the given type, so GyroX readings of 1.0 and 3.0 give 2.0;
        /// returns null, not zero, when none match.
        /// </summary>
        public double? GetSensorValue(SensorType type) {
            var values = this.Data.Where (x => x.Type == type).Select (x => x.Value);
            if (values.Count () > 0)
                return values.Average ();
            else
                return null;
        }

        public List<double> GetAllSensorData() {
            return Data.Select (x => x.Value).ToList();
        }

        
    }

    public struct Data {
        public double Value { get; set; }
        public SensorType Type { get; set; }

		public Data(SensorType type, double value) {
			Value = value;
			Type = type;
        }
	}
}
