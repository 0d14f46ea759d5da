/*
 * Returns the text of the project information parameter "SR Document GUID", first filling a blank
 * value with a new GUID. Returns null when the document, its project information or that parameter
 * is missing.
 */
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    class DocumentUtility
    {
        /// <summary>
        /// Get a unique identifier for the Revit document being exported.
        /// </summary>
        public static string GetDocumentIdentifier(Document doc)
        {
            ParameterSet parameterSet = doc?.ProjectInformation?.Parameters;
            if (null != parameterSet)
            {
                foreach (Parameter param in parameterSet)
                {
                    if (param.Definition.Name == "SR Document GUID")
                    {
                        // Whitespace-only values count as blank; Revit accepts parameter writes
                        // only inside an open transaction.
                        if (null == param.AsString() || param.AsString().Trim() == string.Empty)
                        {
                            using (Transaction transaction = new Transaction(doc, "Set document guid for SAR"))
                            {
                                transaction.Start();
                                param.Set(System.Guid.NewGuid().ToString());
                                transaction.Commit();
                            }
                        }

                        // Read again after commit, so a newly generated GUID is returned.
                        return param.AsString();
                    }
                }
            }

            return null;
        }
    }
}
