/*
 * Delegate types for the model's change notifications, each paired with its own event-arguments
 * type.
 */
namespace InsolationAnalysis
{
    public delegate void ActiveViewChangedEventHandler(object sender, ActiveViewChangedEventArgs e);

    public delegate void SunSettingsChangedEventHandler(object sender, SunSettingsChangedEventArgs e);

    public delegate void DisplayStyleChangedEventHandler(object sender, DisplayStyleChangedEventArgs e);

    public delegate void AnalysisStateChangedEventHandler(object sender, AnalysisStateChangedEventArgs e);
}
