using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;

using Autodesk.Ecotect.EcotectAPI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Energy analysis calculation point wrapper.
    /// </summary>
    public class PVCalculationPoint
    {
        /// <summary>
        /// The constructor.
        /// </summary>
        /// 
        /// <param name="cp">Calculation point.</param>
        /// <param name="setting">Calculation setting used for the PV values.</param>
        public PVCalculationPoint(CalculationPoint cp, CalculationSetting setting)
        {
            calcPt = cp;
            calcSetting = setting;
        }

        /// <summary>
        /// Get the value of calculation point.
        /// </summary>
        /// 
        /// <param name="nRa">A specified result accumulator</param>
        /// <returns>The value of calculation point.</returns>
        public double getValue(EnumResultAccumulator nRa)
        {
            double ret = calcPt.getValue(nRa);
            // Negative accumulator values are reported as zero.
            if (ret < 0)
                return 0;
            return ret;
        }

        /// <summary>
        /// Does the calculation point has valid value
        /// </summary>
        /// 
        /// <returns>True if the calculation point has valid value.</returns>
        public bool hasValidValue()
        {
            return calcPt.hasValidValue();
        }

        /// <summary>
        /// Get the pv energy (kw).
        /// </summary>
        ///
        /// <returns></returns>
        public double getPVEnergy()
        {
            double energy = 0.0;
            // A negative peak counts as zero, as in getValue.
            double peakSolarIrradiance = getValue(EnumResultAccumulator.NGAccumPeakIrradiation);
            PVPanel pv = ResultsUtil.GetPanel(calcSetting.PanelType);
            energy = peakSolarIrradiance * pv.PercentEfficiency;
            return energy;
        }

        /// <summary>
        /// Get the pv energy value.
        /// </summary>
        ///
        /// <returns></returns>
        public double getPVEnergyValue()
        {
            double energyValue = 0.0;
            // Cost per unit times energy divided by 1000; for example, 0.2 × 1500 / 1000 = 0.3.
            energyValue = calcSetting.EnergyCost * getPVEnergy() / 1000;
            return energyValue;
        }

        /// <summary>
        /// Calculate the years for PV payback.
        /// </summary>
        ///
        /// <returns></returns>
        public int getPaybackYears()
        {
            int ret = 0;
            PVPanel pv = ResultsUtil.GetPanel(calcSetting.PanelType);
            if (pv != null)
            {
                // Near-zero escalation uses simple division. For example, a cost of 300 with a
                // value of 30 gives 10 years.
                if (calcSetting.Escalation < 0.001)
                {
                    ret = (int)(pv.InstalledCostPerAreaSquareMeter / getPVEnergyValue());
                }
                else
                {
                    double escalation = calcSetting.Escalation / 100.0;
                    // This is an annuity payback, n = log(C·e/V + 1) / log(1 + e), truncated to
                    // whole years. For example, C=300, V=30, e=5% gives log(1.5)/log(1.05) ≈ 8.3,
                    // so 8 years.
                    ret = (int)(Math.Log10(pv.InstalledCostPerAreaSquareMeter * escalation / getPVEnergyValue() + 1) / Math.Log10(escalation + 1));
                }
            }
            
            // A negative or overflowed result is floored at zero.
            if (ret < 0)
                ret = 0;
            
            return ret;
        }

        /// <summary>
        /// Save calucation point
        /// </summary>
        private CalculationPoint calcPt;
        /// <summary>
        /// Calcultion setting
        /// </summary>
        private CalculationSetting calcSetting;
    }
}
