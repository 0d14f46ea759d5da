using System;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public static class MathUtility
    {
        private const double MetersPerFoot = 0.3048;

        /// <summary>
        /// A length given in feet, in metres for metric display units, with its unit name.
        /// </summary>
        public static string GetValueWithUnitString(double valueInFeet, DisplayUnit unit)
        {
            if (unit == DisplayUnit.METRIC)
            {
                return string.Format("{0:0.##} {1}", valueInFeet * MetersPerFoot, Properties.Resources.Meter);
            }
            return string.Format("{0:0.##} {1}", valueInFeet, Properties.Resources.Foot);
        }

        /// <summary>
        /// Rounds to the given number of significant digits, e.g. 1234 with 2 gives 1200.
        /// </summary>
        public static int SetSigFigs(int value, int significantDigits)
        {
            if (value == 0)
            {
                return 0;
            }
            int digits = (int)Math.Floor(Math.Log10(Math.Abs(value))) + 1;
            if (digits <= significantDigits)
            {
                return value;
            }
            double scale = Math.Pow(10, digits - significantDigits);
            return (int)(Math.Round(value / scale) * scale);
        }
    }
}
