using System;
using UI = Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Ecotect.EcotectAPI;
using ClimateData;
using Microsoft.Win32;
using System.Linq;

namespace InsolationAnalysis
{
    /// <summary>
    /// Read persisted data from the Revit document.
    /// </summary>
    class Persistence
    {
        private static readonly Guid ClientId = new Guid("EA329A18-282D-40D6-94C9-D9BEF1ECCDD9");
        private static readonly string VendorId = "JALRANIX";
        private static readonly Guid ProjectInfoSchemaId = new Guid("3DFFCEB4-41CC-4BC6-9D5D-74982443D04B");
        private static readonly string ProjectInfoSchemaName = "SR_Document_GUID";
        private static readonly Guid ViewSchemaId = new Guid("EA6529AD-D53F-4681-8091-9C9B85D2C531");
        private static readonly string ViewSchemaName = "SR_View_Calculation_Settings";
        public const string CalculationSettingParamName = "SR View Calculation Settings";
        public const string DocumentGuidParamName = "SR Document GUID";

        /// <summary>
        /// Once a Document is associated with an analysis, it will likely be saved into new files.
        /// By adding and saving a Shared Parameter containing a GUID to the Document's ProjectInfo,
        /// Analysis uses a constant (and unique) identifier to reference the document.
        /// The lets Analysis keep track of preserved views in case of a Save As of the parent Document,
        /// which will clone all children Views.
        /// </summary>
        /// <param name="doc"></param>
        public static void InitializeDocumentIdentifier(Document doc)
        {
            // This required to be run at DocumentCreated and SaveAs.

            if ((doc == null) || (doc.ProjectInformation == null) || doc.IsFamilyDocument)
                return;

            // An existing shared parameter takes priority over the storage entity, so nothing is
            // written when it is present.
            foreach(Parameter p in doc.ProjectInformation.Parameters)
            {
                if( p.Definition.Name == Persistence.DocumentGuidParamName)
                {
                    return;
                }
            }

            // Create entity
            ReadOrInitializeDocumentGuidEntity(doc, Properties.Resources.TransactionBindParameters);
        }

        private static Schema GetProjectInfoSchema()
        {
            return GetOrCreateSchema(ProjectInfoSchemaId, ProjectInfoSchemaName);
        }

        private static Schema GetViewSchema()
        {
            return GetOrCreateSchema(ViewSchemaId, ViewSchemaName);
        }

        /// <summary>
        /// The schema is registered once per session; later calls find it by its fixed id, so the
        /// id and field name must not change.
        /// </summary>
        private static Schema GetOrCreateSchema(Guid schemaId, string schemaName)
        {
            Schema schema = Schema.Lookup(schemaId);
            if (schema == null)
            {
                SchemaBuilder schemaBuilder = new SchemaBuilder(schemaId);
                schemaBuilder.SetSchemaName(schemaName);
                schemaBuilder.SetApplicationGUID(ClientId);
                schemaBuilder.SetVendorId(VendorId);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                // The single string field has the same name as the schema, and the read and write
                // helpers rely on that.
                schemaBuilder.AddSimpleField(schemaName, typeof(string));
                schema = schemaBuilder.Finish();
            }
            return schema;
        }

        private static string ReadFieldFromEntity(Element element, Schema schema, string fieldName)
        {
            if (element == null)
            {
                return null;
            }
            Entity entity = element.GetEntity(schema);
            // An element without an entity for this schema gives null instead of throwing.
            if (entity == null || !entity.IsValid())
            {
                return null;
            }
            return entity.Get<string>(fieldName);
        }

        private static string ReadCalculationSettingEntity(View view)
        {
            return ReadFieldFromEntity(view, GetViewSchema(), ViewSchemaName);
        }

        private static string ReadDocumentGuidEntity(ProjectInfo projectInfo)
        {
            return ReadFieldFromEntity(projectInfo, GetProjectInfoSchema(), ProjectInfoSchemaName);
        }

        private static void WriteDocumentGuidEntity(ProjectInfo projectInfo)
        {
            Entity entity = new Entity(GetProjectInfoSchema());
            entity.Set(ProjectInfoSchemaName, Guid.NewGuid().ToString());
            projectInfo.SetEntity(entity);
        }

        private static string ReadOrInitializeDocumentGuidEntity(Document doc, string transactionName)
        {
            string documentGuid = ReadDocumentGuidEntity(doc.ProjectInformation);
            // An empty or missing identifier gets a new GUID, which is returned.
            if (string.IsNullOrWhiteSpace(documentGuid))
            {
                using (Transaction t = new Transaction(doc, transactionName))
                {
                    t.Start();
                    WriteDocumentGuidEntity(doc.ProjectInformation);
                    t.Commit();
                }
                documentGuid = ReadDocumentGuidEntity(doc.ProjectInformation);
            }
            return documentGuid;
        }

        /// <summary>
        /// Writes a CalculationSetting to a View's parameters.
        /// </summary>
        /// <param name="view"></param>
        /// <param name="calculationSetting"></param>
        public static void WriteCalculationSetting(View view, String calculationSetting)
        {
            if (view == null)
            {
                return;
            }

            // A legacy shared parameter with this name, when present, receives the setting and the
            // storage entity is not written.
            foreach (Parameter p in view.Parameters)
            {
                if (p.Definition.Name == Persistence.CalculationSettingParamName)
                {
                    using (Autodesk.Revit.DB.Transaction t = new Autodesk.Revit.DB.Transaction(view.Document))
                    {
                        t.Start(Properties.Resources.TransactionGeneric);
                        p.Set(calculationSetting);
                        t.Commit();
                    }
                    return;
                }
            }

            using (Transaction t = new Transaction(view.Document))
            {
                t.Start(Properties.Resources.TransactionGeneric);
                Entity entity = new Entity(GetViewSchema());
                entity.Set(ViewSchemaName, calculationSetting);
                view.SetEntity(entity);
                t.Commit();
            }
        }

        /// <summary>
        /// Read the CalculationSetting object from a View's parameters. 
        /// </summary>
        /// <param name="view">View to query.</param>
        /// <returns>The parsed calculation setting, or null if the view is null.</returns>
        public static CalculationSetting ReadCalculationSetting(View view)
        {
            if (view == null)
            {
                return null;
            }

            // Revit 2017 -> 2018 transition: New Entity
            foreach (Parameter p in view.Parameters)
            {
                if (p.Definition.Name == Persistence.CalculationSettingParamName)
                {
                    return CalculationSetting.ParseFromXMLString(p.AsString());
                }
            }
            return CalculationSetting.ParseFromXMLString(ReadCalculationSettingEntity(view));
        }

        /// <summary>
        /// Retrieves the parameter value associated with the insolation unique ID.
        /// </summary>
        /// <param name="doc">Manipulated document.</param>
        /// <return>The value if it exists. Null otherwise.</return>
        public static string ReadDocumentIdentifier(Document doc)
        {
            if (doc == null || doc.ProjectInformation == null)
                return null;

            foreach(Parameter p in doc.ProjectInformation.Parameters)
            {
                if( p.Definition.Name == Persistence.DocumentGuidParamName)
                {
                    // Read value.
                    if(string.IsNullOrWhiteSpace(p.AsString()))
                    {
                        using (Transaction t = new Transaction(doc, "Set document guid for SAR"))
                        {
                            t.Start();
                            p.Set(Guid.NewGuid().ToString());
                            t.Commit();
                        }
                    }

                    return p.AsString();
                }
            }
            // Try for Entity option.
            Entity entity = doc.ProjectInformation.GetEntity(GetProjectInfoSchema());
            // Without an existing entity no identifier is created here and null is returned.
            if (entity == null || !entity.IsValid())
            {
                return null;
            }
            return ReadOrInitializeDocumentGuidEntity(doc, "Set document guid for SAR");
        }
    }
}
