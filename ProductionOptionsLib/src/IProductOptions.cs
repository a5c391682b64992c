/*
 * Declares a read-only contract for a product's capabilities: boolean feature flags, the accel,
 * gyro, baud-rate and filter choices it offers, and the data types available to it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TALVEVEX;

namespace ProductionOptionsLib
{
  public interface IProductOptions
  {
    bool HasMagnetometer { get; }
    bool HasPressure { get; }
    bool HasSettableAuxAccel { get; }
    bool HasSettableAccel { get; }
    bool HasSettableGyro { get; }

    Dictionary<AccelRange, string> AccelRanges { get; }
    Dictionary<AccelRange, string> AuxAccelRanges { get; }
    Dictionary<GyroRange, string> GyroRanges { get; }
    IEnumerable<uint> Baudrates { get; }
    Dictionary<FilterCode, string> FilterOptions { get; }

    /// <summary>
    /// Being an ObservableCollection, it raises change notifications when lines are added or
    /// removed, unlike the dictionaries above.
    /// </summary>
    ObservableCollection<DataTypeLine> AvailableDataTypes { get; }
  }
}
