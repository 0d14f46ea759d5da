namespace InsolationAnalysis
{
    /// <summary>
    /// Preset calculation settings. The add-in ships no presets, so every index answers null and
    /// the caller falls back to the view's persisted setting or a new default.
    /// </summary>
    public class CalculationPresets
    {
        public CalculationPresets()
        {
        }

        /// <summary>
        /// A fresh copy of the preset at the index (the caller changes it), or null.
        /// </summary>
        public CalculationSetting GetCalculationSetting(int index)
        {
            return null;
        }
    }
}
