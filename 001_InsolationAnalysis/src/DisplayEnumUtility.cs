/*
 * Builds lookup tables once, in the static constructor: between the display strings of the data
 * choices, the PV data choices and the units and their enum values, plus a multiplier for each
 * unit. The string arrays are paired with enums by position or by enum number, so their order must
 * follow the enum values. Getters return new lists copied from those arrays, and PVDataMap reads
 * the PV labels by either accumulator type.
 */
using System;
using System.Collections.Generic;
using Autodesk.Ecotect.EcotectAPI;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    /// <summary>
    /// The display strings of the data and unit choices and their enum values. Results are stored
    /// in Wh/m2; UnitEnumToMultiplierMap converts them to each display unit.
    /// </summary>
    public static class DisplayEnumUtility
    {
        /// <summary>
        /// Square metres per square foot.
        /// </summary>
        public const double Ft2ToM2 = 0.09290304;

        public static IDictionary<string, EnumResultAccumulator> DataStringToEnumMap { get; private set; }
        public static IDictionary<EnumResultAccumulator, string> DataEnumToStringMap { get; private set; }
        public static IDictionary<string, EnumResultAccumulator> PVDataStringToEnumMap { get; private set; }
        public static PVDataMap PVDataEnumToStringMap { get; private set; }
        public static IDictionary<string, EnumResultUnits> UnitStringToEnumMap { get; private set; }
        public static IDictionary<EnumResultUnits, string> UnitEnumToStringMap { get; private set; }
        public static IDictionary<EnumResultUnits, double> UnitEnumToMultiplierMap { get; private set; }

        /// <summary>
        /// Paired by index with s_dataEnums, so the two arrays must stay the same length and in the
        /// same order.
        /// </summary>
        private static readonly string[] s_dataStrings = { Resources.Cumulative, Resources.AvgHour, Resources.PeakHour };
        private static readonly EnumResultAccumulator[] s_dataEnums = { EnumResultAccumulator.CUMULATIVE, EnumResultAccumulator.AVERAGE, EnumResultAccumulator.PEAK };
        // In EnumPVResultAccumulator order.
        private static readonly string[] s_pvDataStrings = { Resources.CumulativeInsolationLabel, Resources.PVEnergyAVFType, Resources.PaybackAVFType };

        static DisplayEnumUtility()
        {
            DataStringToEnumMap = new Dictionary<string, EnumResultAccumulator>();
            DataEnumToStringMap = new Dictionary<EnumResultAccumulator, string>();
            for (int i = 0; i < s_dataStrings.Length; i++)
            {
                DataStringToEnumMap[s_dataStrings[i]] = s_dataEnums[i];
                DataEnumToStringMap[s_dataEnums[i]] = s_dataStrings[i];
            }
            // Every accumulator names a measurement of the results, so each one needs a name.
            foreach (EnumResultAccumulator accumulator in Enum.GetValues(typeof(EnumResultAccumulator)))
            {
                // Accumulators outside the three listed get their enum name as a label, but no
                // entry in DataStringToEnumMap, so such labels do not parse back to an enum.
                if (!DataEnumToStringMap.ContainsKey(accumulator))
                {
                    DataEnumToStringMap[accumulator] = accumulator.ToString();
                }
            }

            PVDataStringToEnumMap = new Dictionary<string, EnumResultAccumulator>();
            PVDataEnumToStringMap = new PVDataMap();
            foreach (EnumPVResultAccumulator accumulator in Enum.GetValues(typeof(EnumPVResultAccumulator)))
            {
                // The PV value is cast through int to the accumulator of the same number. For
                // example, PVEnergy = 1 maps Resources.PVEnergyAVFType to the accumulator numbered
                // 1.
                PVDataStringToEnumMap[s_pvDataStrings[(int)accumulator]] = (EnumResultAccumulator)(int)accumulator;
            }

            string[] unitStrings = { Resources.EnumUnitsKWhperM2, Resources.EnumUnitsWhperM2, Resources.EnumUnitsBTUperFt2, Resources.Percentage };
            // Index 0 turns Wh into kWh. Index 2 uses 3.412141633 BTU per Wh times 0.09290304 m2
            // per ft2, about 0.317, so 1000 Wh/m2 shows as about 317 BTU/ft2. Percent values pass
            // through unchanged.
            double[] unitMultipliers = { 0.001, 1.0, 3.412141633 * Ft2ToM2, 1.0 };
            UnitStringToEnumMap = new Dictionary<string, EnumResultUnits>();
            UnitEnumToStringMap = new Dictionary<EnumResultUnits, string>();
            UnitEnumToMultiplierMap = new Dictionary<EnumResultUnits, double>();
            // Both arrays are indexed by the unit's number, so a new EnumResultUnits value needs
            // an entry in each, or the index runs past their end.
            foreach (EnumResultUnits unit in Enum.GetValues(typeof(EnumResultUnits)))
            {
                UnitStringToEnumMap[unitStrings[(int)unit]] = unit;
                UnitEnumToStringMap[unit] = unitStrings[(int)unit];
                UnitEnumToMultiplierMap[unit] = unitMultipliers[(int)unit];
            }
        }

        public static IList<string> GetDataEnumStrings()
        {
            // A copy, so callers can change the list without touching the shared array.
            return new List<string>(s_dataStrings);
        }

        public static IList<string> GetPVDataEnumStrings()
        {
            return new List<string>(s_pvDataStrings);
        }

        /// <summary>
        /// A new list each call, in EnumResultUnits order (callers add to it).
        /// </summary>
        public static IList<string> GetUnitEnumStrings()
        {
            List<string> units = new List<string>();
            foreach (EnumResultUnits unit in Enum.GetValues(typeof(EnumResultUnits)))
            {
                units.Add(UnitEnumToStringMap[unit]);
            }
            return units;
        }

        /// <summary>
        /// The PV data strings by measurement, read with either accumulator type (a PV
        /// measurement is stored as an EnumResultAccumulator of the same number).
        /// </summary>
        public class PVDataMap
        {
            public string this[EnumPVResultAccumulator accumulator]
            {
                get { return s_pvDataStrings[(int)accumulator]; }
            }

            /// <summary>
            /// Lets code holding an EnumResultAccumulator read a PV label directly. Only values 0
            /// to 2 fall inside s_pvDataStrings.
            /// </summary>
            public string this[EnumResultAccumulator accumulator]
            {
                get { return s_pvDataStrings[(int)accumulator]; }
            }
        }
    }
}
