/*
 * Lets subclasses handle Revit external events through the application-services Application; the
 * UI-application overload passes its Application to the abstract Execute.
 */
#region Header
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

#endregion
#region Namespaces
#endregion

namespace InsolationAnalysis
{
	public abstract class DualModeEventHandler : IExternalEventHandler
	{
		public abstract string GetName();

		public abstract void Execute(Autodesk.Revit.ApplicationServices.Application app);

		public virtual void Execute(UIApplication app)
		{
			this.Execute(app.Application);
		}
	}
}
