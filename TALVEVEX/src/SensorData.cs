/*
 * Holds one decoded field's code and values; Data starts as an empty list.
 */
using System.Collections.Generic;

namespace TALVEVEX
{
    public class SensorData
    {
        public int Code { get; set; }
        public List<float> Data { get; set; }

        public SensorData()
        {
            this.Data = new List<float>();
        }
    }
}
