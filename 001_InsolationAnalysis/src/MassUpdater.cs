/*
 * Revit dynamic updater that reacts to element changes only while the shared insolation form is
 * visible. In that case it sets a static flag and, outside family documents, hands the added,
 * deleted and modified ids to UpdateUtility for filtering and forwarding. Other code reads
 * MassUpdated and resets it with ClearMassUpdated.
 */
namespace InsolationAnalysis
{
    using Autodesk.Revit.DB;
    using System;
    using System.Windows.Forms;

    public class MassUpdater : IUpdater
    {
        /// <summary>
        /// Static, so the flag is shared across updater instances; it stays true until
        /// ClearMassUpdated is called.
        /// </summary>
        private static bool m_massUpdated = false;
        private UpdaterId m_UpdateId;
        private Form_Insolation m_InsolationForm;

        public MassUpdater(AddInId addInId)
        {
            this.m_UpdateId = new UpdaterId(addInId, new Guid("C9D4A62E-87A9-4D88-B84F-6E1E5D066E69"));
        }

        public void Execute(UpdaterData data)
        {
            if (this.m_InsolationForm == null)
            {
                // Fetched lazily from Singleton, so this is the same form instance other callers
                // get.
                this.m_InsolationForm = Singleton<Form_Insolation>.GetInstance();
            }
            if (this.m_InsolationForm.Visible)
            {
                m_massUpdated = true;
                // Family documents still set the flag but skip the model update.
                if (!data.GetDocument().IsFamilyDocument)
                {
                    UpdateUtility.UpdateRevitModel(data.GetDocument(), data.GetAddedElementIds(), data.GetDeletedElementIds(), data.GetModifiedElementIds());
                }
            }
        }

        public static void ClearMassUpdated()
        {
            m_massUpdated = false;
        }

        public string GetAdditionalInformation()
        {
            return string.Empty;
        }

        public ChangePriority GetChangePriority()
        {
            return (ChangePriority)1;
        }

        public UpdaterId GetUpdaterId()
        {
            return this.m_UpdateId;
        }

        public string GetUpdaterName()
        {
            return string.Empty;
        }

        public static bool MassUpdated
        {
            get
            {
                return m_massUpdated;
            }
        }
    }
}
