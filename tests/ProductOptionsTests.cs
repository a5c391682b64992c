/*
 * Checks the options ProductOptionsFactory.Create builds from a product name: which ranges can be
 * set, the range, filter and baud tables, and the data-type lines offered. Each test builds
 * options for one name and reads them back. Lines reduces the offered lines to their DataType
 * values in listed order, so whole sequences can be compared.
 */
using System.Linq;
using ProductionOptionsLib;
using TALVEVEX;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The options the program builds from the product name reply.
    /// </summary>
    public class ProductOptionsTests
    {
        static DataType[] Lines(IProductOptions options)
        {
            // Listed order is kept, so Equal, index and Last checks compare positions as the
            // factory lists them.
            return options.AvailableDataTypes.Select(l => l.DataType).ToArray();
        }

        [Fact]
        public void MS3020_OnlyGyroSettableAndLinesInOrder()
        {
            var options = ProductOptionsFactory.Create("MS-IMU3020", "");

            Assert.True(options.HasSettableGyro);
            Assert.False(options.HasSettableAccel);
            Assert.False(options.HasSettableAuxAccel);
            Assert.Equal(new[] { DataType.ScaledGyro, DataType.ScaledAccel, DataType.DeltaTheta, DataType.DeltaVelocity,
                                 DataType.ScaledTemperature, DataType.TimeStamp }, Lines(options));
            // For this name every offered line starts disabled.
            Assert.All(options.AvailableDataTypes, l => Assert.False(l.IsEnabled));
        }

        [Fact]
        public void MS3030H_AuxAccelSettableAndListed()
        {
            var options = ProductOptionsFactory.Create("MS-IMU3030H", "");

            Assert.True(options.HasSettableAuxAccel);
            // Keys come back in table order with Empty last, so the comparison fixes order as well
            // as content.
            Assert.Equal(new[] { AccelRange.A10, AccelRange.A20, AccelRange.A40, AccelRange.Empty }, options.AuxAccelRanges.Keys);
            Assert.Equal("Aux Acceleration", options.AvailableDataTypes.Single(l => l.DataType == DataType.ScaledAuxAccel).Desc);
        }

        [Fact]
        public void IL3013_FilterBaudAndLinesWithoutSettableAux()
        {
            var options = ProductOptionsFactory.Create("IL-IMU3013", "");

            Assert.Equal("None2", options.FilterOptions[FilterCode.NoFilter2]);
            Assert.Equal(2000000u, options.Baudrates.First());
            // Aux data is offered as a line even though its range cannot be set for this name.
            Assert.False(options.HasSettableAuxAccel);
            Assert.Contains(DataType.ScaledAuxAccel, Lines(options));
            Assert.Contains(DataType.HighGDeltaVelocity, Lines(options));
            Assert.Equal(DataType.TimeStamp, Lines(options).Last());
        }

        [Fact]
        public void UnknownName_GivesDefaultOptions()
        {
            // An unrecognised name yields the default tables, recognisable here by 921600 as first
            // baud rate and ScaledMag as third line.
            var options = ProductOptionsFactory.Create("XYZ", "");

            Assert.Equal(new[] { AccelRange.A10, AccelRange.A20, AccelRange.A40, AccelRange.Empty }, options.AccelRanges.Keys);
            Assert.False(options.FilterOptions.ContainsKey(FilterCode.NoFilter2));
            Assert.Equal(921600u, options.Baudrates.First());
            Assert.Equal(DataType.ScaledMag, Lines(options)[2]);
        }

        [Fact]
        public void UseEverything_MergesTablesWithoutDuplicateKeys()
        {
            var options = ProductOptionsFactory.Create("MS-IMU3020", "", useEverything: true);

            // When tables are merged, a key already present keeps its first position and later
            // copies are dropped: Empty appears once, after G1920, and the second table's G75 and
            // G200 follow it.
            Assert.Equal(new[] { GyroRange.G120, GyroRange.G240, GyroRange.G480, GyroRange.G960, GyroRange.G1920, GyroRange.Empty,
                                 GyroRange.G75, GyroRange.G200 }, options.GyroRanges.Keys);
            Assert.Equal(new[] { AccelRange.A2, AccelRange.A4, AccelRange.A8, AccelRange.Empty, AccelRange.A10, AccelRange.A20,
                                 AccelRange.A40 }, options.AccelRanges.Keys);
            Assert.Contains(DataType.ScaledMag, Lines(options));
        }
    }
}
