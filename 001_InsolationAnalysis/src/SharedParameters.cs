using System;
using Autodesk.Revit.UI;
using Document = Autodesk.Revit.DB.Document;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    /// <summary>
    /// A utility class for establishing shared parameters used in this application
    /// </summary>
    class SharedParameters
    {
        /// <summary>
        /// Binds the shared parameters used for Insolation documents.
        /// </summary>
        public static void BindSharedParametersForInsolation(Document doc)
        {
            // Skips null documents, documents without project information and family documents,
            // since the document GUID parameter is bound to Project Information.
            if (null == doc || null == doc.ProjectInformation || true == doc.IsFamilyDocument)
                return;

            // do this once only: if the parameter exists we have done this work already

            foreach (Parameter testParameter in doc.ProjectInformation.Parameters)
            {
                // The document GUID parameter is bound last, so finding it means both bindings
                // were already made.
                if (testParameter.Definition.Name == "SR Document GUID")
                    return;
            }

            String tempPath = Path.GetTempPath() + @"\MRA\";
            // GetDirectoryName drops the trailing separator, so the file lands inside the MRA
            // folder rather than beside it.
            String spFile = Path.GetDirectoryName(tempPath) + @"\InsolationSharedParameters.txt";

            // attempt to create the shared parameter(s) definition file 
            try
            {
                // Create the temp directory if it doesn't exist.
                if (false == Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                // create the file - the temp folder presumably already exists or an exception would be thrown from the call above
                if (false == File.Exists(spFile))
                {
                    // An empty file is enough for OpenSharedParameterFile to open, and the groups
                    // are then created in it.
                    StreamWriter sw = File.CreateText(spFile);
                    sw.Close();
                }
            }
            catch (Exception)
            {
                // Without a writable definition file nothing can be bound, so the document is left
                // untouched.
                return;
            }
            // get the application object to use for definition file access
            Autodesk.Revit.ApplicationServices.Application app = doc.Application;

            // get the existing definition file (if any) pointed to by the Revit UI
            String sharedDefFile = app.SharedParametersFilename;

            // point the API Application object to the file we want to use
            app.SharedParametersFilename = spFile;

            // open the file (in there are no Parameters already defined we expect the call to succeed, but the file may be empty)
            DefinitionFile definitionFile = app.OpenSharedParameterFile();

            // restore the original (even if it was null) definition file for Revit's UI display
            app.SharedParametersFilename = sharedDefFile;


            // look for the definition group 'Insolation' in the definition file
            DefinitionGroup defGroup = definitionFile.Groups.get_Item("Insolation");

            // create the definition group 'Insolation' if it does not already exist in the definition file
            if (null == defGroup)
            {
                // Creating the group writes it to the definition file, so later runs find it with
                // get_Item.
                defGroup = definitionFile.Groups.Create("Insolation");
            }

            // open a transaction to add actual parameters to the document's definitions
            using (Transaction t = new Transaction(doc))
            {
                // Bindings and the GUID value must all be made inside one open transaction, and
                // they are committed together.
                t.Start(Resources.TransactionBindParameters);

                // look for the definition for view settings        
                Definition definition = defGroup.Definitions.get_Item("SR View Calculation Settings");

                // create/skip creation as needed if it does not already exist 
                if (null == definition)
                {
                    ExternalDefinitionCreationOptions defOptions = new ExternalDefinitionCreationOptions("SR View Calculation Settings", ParameterType.Text);
                    // Hidden, so the stored settings text never shows in the properties palette.
                    defOptions.Visible = false;
                    definition = defGroup.Definitions.Create(defOptions);
                }

                // bind the viewSettings parameter with a category set consisting only of Views
                CategorySet catSet = app.Create.NewCategorySet();
                catSet.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_Views));
                InstanceBinding binding = app.Create.NewInstanceBinding(catSet);
                // Instance binding to Views gives every view its own settings value.
                doc.ParameterBindings.Insert(definition, binding);


                // repeat for ecotectDocumentKey
                // look for the definition         
                definition = defGroup.Definitions.get_Item("SR Document GUID");

                // create/skip creation as needed if it does not already exist 
                if (null == definition)
                {
                    ExternalDefinitionCreationOptions defOptions = new ExternalDefinitionCreationOptions("SR Document GUID", ParameterType.Text);
                    defOptions.Visible = false;
                    definition = defGroup.Definitions.Create(defOptions);
                }

                // bind the ecotectDocumentKey parameter with a category set consisting only of Project Information
                catSet = app.Create.NewCategorySet();
                // Project Information has a single element, so this gives one GUID per document.
                catSet.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));
                binding = app.Create.NewInstanceBinding(catSet);
                doc.ParameterBindings.Insert(definition, binding);

                // Assign a value to the DocumentGUID if it is currently blank.
                foreach (Parameter testParameter in doc.ProjectInformation.Parameters)
                {
                    if (testParameter.Definition.Name == "SR Document GUID")
                    {
                        // A non-blank value is kept, so an existing identifier never changes; null
                        // or whitespace-only counts as blank.
                        if (null != testParameter.AsString() && testParameter.AsString().Trim() != string.Empty)
                            break;

                        // A new GUID string like "3f2504e0-4f89-11d3-9a0c-0305e82c3301" is unique
                        // for each document that lacks one.
                        testParameter.Set(Guid.NewGuid().ToString());
                        break;
                    }
                }  

                t.Commit();
            }
        }
    }
}
