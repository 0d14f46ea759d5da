/*
 * Writes an insolation study from the active view to a CSV file in three blocks separated by blank
 * rows: a study summary of settings and totals, one row per analyzed surface, and one row per
 * calculation point. The constructor opens the file and picks the field separator. Export then
 * refreshes the study totals and the per-face averages through ResultsUtil before any block is
 * written, because the summary and surface rows read them. Every row is assembled by the nested
 * row builder and written through the one StreamWriter, which Export closes when it finishes,
 * whether or not writing failed. Surfaces and points come from the shared model's analyzed-face
 * list for the view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.IO;

using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Ecotect.EcotectAPI;

namespace InsolationAnalysis
{
	public class ExportResultsToCSVMgr
	{

		#region utility class for generating a CSV table row

		/// <summary>
		/// Accumulates the text of one CSV line: each column is appended followed by the separator
		/// unless it is flagged as last. StreamWriter.WriteLine(object) writes the text returned by
		/// ToString, so rows are handed to the writer directly.
		/// </summary>
		private class CSVTableRow
		{
			private string rowStr = "";
			private string m_CSVFieldSeparator = ",";

			public CSVTableRow(string CSVFieldSeparator)
			{
				m_CSVFieldSeparator = CSVFieldSeparator;
			}

			public void AddColumn(string ColStr)
			{
				AddColumn(ColStr, false);
			}

			/// <summary>
			/// With isLastColumn true no separator follows, so the row ends without one; otherwise
			/// adding "a" then "b" gives "a,b," until ToString trims it.
			/// </summary>
			public void AddColumn(string ColStr, bool isLastColumn )             
			{
				if (isLastColumn == true)
				{
					rowStr += ColStr;
					return;
				}
				rowStr += ColStr;
				rowStr += m_CSVFieldSeparator;
			}

			/// <summary>
			/// output a complete table row in csv format
			/// </summary>
			/// <returns>a separator delimited string with the trailing separator removed</returns>
			public override string ToString()
			{
				// Header rows built without a last-column flag end in a separator; this drops that
				// one trailing character, since the separator is a single character here. An empty
				// row stays empty and so writes a blank line.
				if (rowStr.EndsWith(m_CSVFieldSeparator))
				{
					rowStr = rowStr.Substring(0, rowStr.Length - 1);
				}
				return rowStr;
			}

		}

		#endregion
		#region private member
		InsolationAnalysisModel m_model;
		Autodesk.Revit.DB.View m_activeView;
		SunAndShadowSettings m_currentSaSS;

		/// <summary>
		/// Null when the constructor could not create the file; Export checks this before writing
		/// anything.
		/// </summary>
		StreamWriter m_sw;

		private string m_CSVFieldSeparator = ",";

		/// <summary>
		/// Study totals filled by ResultsUtil.CalculateAverageFaceValues at the start of Export and
		/// written in the summary row.
		/// </summary>
		double studyAverage;
		double studyTotalArea;
		double studyTotal;
		#endregion

		#region public method
		/// <summary>
		/// Takes the view's sun and shadow settings for the summary row, then creates the file
		/// (File.Create overwrites an existing one) and wraps it in a UTF-8 writer.
		/// </summary>
		public ExportResultsToCSVMgr(Autodesk.Revit.DB.View activeView, String csvFileName)
		{ 
			m_model = InsolationAnalysisModel.GetInstance();
			m_activeView = activeView;
			m_currentSaSS = m_activeView.SunAndShadowSettings;

			// Refreshes cached culture data so the separator choice below follows the current
			// regional settings.
			CultureInfo.CurrentCulture.ClearCachedData();
			// Where the decimal separator is a comma, a number such as 3,5 would split across two
			// fields, so a semicolon separates fields; otherwise a comma does.
			m_CSVFieldSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Trim().Equals(",") ? ";" : ",";
			System.IO.Stream fileStream;
			try
			{
				fileStream = File.Create(csvFileName);
				m_sw = new StreamWriter(fileStream, System.Text.Encoding.UTF8);
			}
			catch
			{
				// If the file cannot be created, m_sw stays null and Export writes nothing.
				MessageBox.Show(Properties.Resources.MSG_Cannot_Create_CSV + " " + csvFileName + ","
				   + Properties.Resources.MSG_Please_Specify_A_Valid_File_location, 
					Properties.Resources.FileDialog_Export_Title, 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}

		}

		public void Export()
		{
			if (m_sw == null)
				return;
			try
			{
				// Must run first: besides the three study totals, it rebuilds the view's per-face
				// averages list that WriteSurfaceInfo reads by index.
				ResultsUtil.CalculateAverageFaceValues(m_activeView, out studyAverage, out studyTotalArea, out studyTotal);
				WriteSettingInfo();
				WriteBlankRow();

				WriteSurfaceInfo();
				WriteBlankRow();

				WriteAnalysisResult();
			}
			catch (System.Exception)
			{
				// Any failure in the blocks stops the export with a message; rows already handed
				// to the writer are flushed when finally closes the file.
				MessageBox.Show( Properties.Resources.MSG_Cannot_Export_CSV,
				Properties.Resources.FileDialog_Export_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			finally
			{
				CloseFile();
			}
		}

		#endregion

		# region private methods
		/// <summary>
		/// Writes a header row and a matching value row: generation date and time, document title,
		/// measurement type, study totals, date and time ranges, site coordinates in degrees and
		/// the result unit.
		/// </summary>
		private void WriteSettingInfo()
		{
			CSVTableRow rowTitle = new CSVTableRow(m_CSVFieldSeparator);
 
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Source);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Date);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Time);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Model);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Type);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Study_Average_Insolation);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Study_Surface_Area);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Study_Total_Insolation);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_DateRange);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_TimeRange);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Longitude);
			rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Latitude);
            rowTitle.AddColumn(Properties.Resources.Export_CSV_Title_Unit, true);

			m_sw.WriteLine(rowTitle);

			DateTime date = DateTime.Now;

			DateTime startTime = m_currentSaSS.StartDateAndTime;
			// A still image has a single moment, so its end time equals its start.
			DateTime endTime = (m_currentSaSS.SunAndShadowType == SunAndShadowType.StillImage) ?
				m_currentSaSS.StartDateAndTime : m_currentSaSS.EndDateAndTime;
			startTime = TimeZoneInfo.ConvertTime(startTime, TimeZoneInfo.Local);
			endTime = TimeZoneInfo.ConvertTime(endTime, TimeZoneInfo.Local);

			// For a one-day study the end keeps its clock time but takes the start's date; for
			// example, start 21 June 08:00 and end 22 June 17:00 gives an end of 21 June 17:00.
			if((m_currentSaSS.SunAndShadowType == SunAndShadowType.OneDayStudy) 
					&& (startTime.Date != endTime.Date))
			{
				endTime = new DateTime(startTime.Year, startTime.Month,
					startTime.Day, endTime.Hour, endTime.Minute, endTime.Second, endTime.Kind);
			}

			string  startDate=  startTime.ToShortDateString();
			string  endDate=  endTime.ToShortDateString();
			string startTimeStg = startTime.ToShortTimeString();
			string endTimeStg = endTime.ToShortTimeString();
			// Still images never show sunrise to sunset, whatever the setting holds.
			bool isSunriseToSunset = (m_currentSaSS.SunAndShadowType == SunAndShadowType.StillImage) ? false
				: m_currentSaSS.SunriseToSunset;

			if(isSunriseToSunset)
			{
				startTimeStg = Properties.Resources.Sunrise;
				endTimeStg = Properties.Resources.Sunset;
			}

			CSVTableRow rowValue = new CSVTableRow(m_CSVFieldSeparator);

			rowValue.AddColumn(Properties.Resources.Export_CSV_Title_ProductName);
			rowValue.AddColumn(date.Date.ToShortDateString());
			rowValue.AddColumn(date.ToShortTimeString());
			rowValue.AddColumn(m_activeView.Document.Title);

			SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
			// The view's current measurement is read as the accumulator enum, and its name fills
			// the type column.
			EnumResultAccumulator accumulation = (EnumResultAccumulator)manager.CurrentMeasurement;
			rowValue.AddColumn(accumulation.ToString());

			rowValue.AddColumn(studyAverage.ToString());
			rowValue.AddColumn(studyTotalArea.ToString());
			rowValue.AddColumn(studyTotal.ToString());

			// Site longitude and latitude are converted from radians; for example, 0.5 rad becomes
			// about 28.65 degrees.
			double radianToDegreesMultylier = 57.29577951308232; // 180.0 / System.Math.PI
			// The pair is quoted so the comma between start and end stays inside one field when a
			// comma is the separator.
			rowValue.AddColumn("\"" + startDate + "," + endDate + "\"");
			rowValue.AddColumn("\"" + startTimeStg + "," + endTimeStg + "\"");
			rowValue.AddColumn((radianToDegreesMultylier *
					m_activeView.Document.SiteLocation.Longitude).ToString());
			rowValue.AddColumn((radianToDegreesMultylier *
					m_activeView.Document.SiteLocation.Latitude).ToString());

			// get the current unit settings
			int schemaIndex = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
			AnalysisResultSchema resultsSchema = manager.GetResultSchema(schemaIndex);
			EnumResultUnits units = (EnumResultUnits)resultsSchema.CurrentUnits;
			// The unit comes from the schema the visualization manager assigned to this view; the
			// last-column flag ends the row without a separator.
			rowValue.AddColumn(DisplayEnumUtility.UnitEnumToStringMap[units].ToString(), true);

			m_sw.WriteLine(rowValue);
		}

		/// <summary>
		/// Writes the surface header, then one row per analyzed face. Face i is paired with entry i
		/// of the averages list that CalculateAverageFaceValues rebuilt during Export.
		/// </summary>
		private void WriteSurfaceInfo()
		{
			CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_Type);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_Category);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Object_ID);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Avg_Insolation);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Area);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Analysis_Surface_Total_Insolation);
            m_sw.WriteLine(row);

			// Get result value multiplier
			SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
			int schemaIndex = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
			AnalysisResultSchema resultsSchema = manager.GetResultSchema(schemaIndex);
			EnumResultAccumulator accumulation = (EnumResultAccumulator)manager.CurrentMeasurement;

			
			double resultMultiplier;
			

            EnumResultUnits unitResults = (EnumResultUnits)resultsSchema.CurrentUnits;
            resultMultiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[unitResults];

			// Get analyzed faces
			IList<Reference> selRefList = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId);
			IList<double> selRefAverageList = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(m_activeView.UniqueId);

			for (int refIndex = 0; refIndex < selRefList.Count; refIndex++)
			{
				Reference refFace = selRefList[refIndex];

				double currentAverage = selRefAverageList[refIndex];

				ElementId elemId = refFace.ElementId;
				Element element = m_activeView.Document.GetElement(elemId);
				Face face = element.GetGeometryObjectFromReference(refFace) as Face;

                CSVTableRow Parentrow = new CSVTableRow(m_CSVFieldSeparator);

                // The face object's hash code serves as the surface identifier, the same
                // expression used for the parent-surface column in the point rows.
                Parentrow.AddColumn(face.GetHashCode().ToString());
				string eType = element.ToString();
				// Keeps only the text after the last period, so "Autodesk.Revit.DB.Wall" becomes
				// "Wall"; with no period, LastIndexOf gives -1 and the whole string is kept.
				int lastPeriodIndex = eType.LastIndexOf('.');
				eType = eType.Substring(lastPeriodIndex + 1);
				Parentrow.AddColumn(eType);

				Parentrow.AddColumn(element.Category.Name);			
				Parentrow.AddColumn(element.Id.ToString());

				Parentrow.AddColumn(currentAverage.ToString());			
				double faceAreaSquareMeter = face.Area * 0.092903; // convert area from square-feet to square meters

				Parentrow.AddColumn(faceAreaSquareMeter.ToString());              

                // The surface total is the average times the area in square metres; for example,
                // an average of 4 over 100 ft², which is 9.2903 m², gives 37.1612.
                Parentrow.AddColumn((currentAverage* faceAreaSquareMeter).ToString());
                m_sw.WriteLine(Parentrow);
			}
		}

		/// <summary>
		/// Writes one row per calculation point of every analyzed face: the scaled point value, the
		/// parent surface identifier, the point's model position and its normal.
		/// </summary>
		private void WriteAnalysisResult()
		{
			CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Index);
            row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Value);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Parent_Surface);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Pont_X);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Y);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Point_Z);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_X);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_Y);
			row.AddColumn(Properties.Resources.Export_CSV_Title_Normal_Z);
			m_sw.WriteLine(row);

			// Running point number shared by all faces, so numbering continues across them; 3
			// points on the first face are numbered 1 to 3, and the next face starts at 4.
			int selectedFaceNbValues = 0;

			// Get analyzed faces
			IList<Reference> selRefList = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId);
			foreach (Reference refFace in selRefList)
			{
				ElementId elemId = refFace.ElementId;
				Element element = m_activeView.Document.GetElement(elemId);
				Face face = element.GetGeometryObjectFromReference(refFace) as Face;

				List<CalculationPoint> calcList = m_model.CalculationPointMgr.GetCalculationPoints(refFace,
                        m_model.AnalysisPackage.CalcSetting.Complexity);
				// Point i is positioned by evaluating the face at UV i, so the point list and the
				// UV list are read by the same index.
				IList<UV> uvs = m_model.CalculationPointMgr.GetCalculationPointUVs(refFace,
                        m_model.AnalysisPackage.CalcSetting.Complexity);

				// Faces with no points or no UVs add no rows.
				if (calcList.Count > 0 && uvs.Count > 0)
				{
					// Get result value multiplier
					SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
					int schemaIndex = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
					AnalysisResultSchema resultsSchema = manager.GetResultSchema(schemaIndex);
					double resultMultiplier;
					EnumResultUnits unitResults = (EnumResultUnits)resultsSchema.CurrentUnits;
					resultMultiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[unitResults];

					for (int idCount = 0; idCount < calcList.Count; idCount++)
					{
						selectedFaceNbValues++;
						CalculationPoint cData = calcList[idCount];
						Point3D pNormal = cData.getNormal();

						XYZ pointXYZ = face.Evaluate(uvs[idCount]);

						CSVTableRow rowValue = new CSVTableRow(m_CSVFieldSeparator);
						rowValue.AddColumn(selectedFaceNbValues.ToString());

                       
                        EnumResultAccumulator accumulation = (EnumResultAccumulator)manager.CurrentMeasurement;

						// The point's value for the view's current measurement, scaled to the
						// schema's display unit by the unit multiplier.
						rowValue.AddColumn((resultMultiplier * cData.getValue(accumulation)).ToString());
						rowValue.AddColumn(face.GetHashCode().ToString());

						rowValue.AddColumn(pointXYZ.X.ToString());
						rowValue.AddColumn(pointXYZ.Y.ToString());
						rowValue.AddColumn(pointXYZ.Z.ToString());

						rowValue.AddColumn(pNormal.X.ToString());
						rowValue.AddColumn(pNormal.Y.ToString());
						rowValue.AddColumn(pNormal.Z.ToString(), true);

						m_sw.WriteLine(rowValue);
					}
				}
			}
		}

		/// <summary>
		/// An empty builder writes an empty line, which separates the three blocks.
		/// </summary>
		private void WriteBlankRow()
		{
			CSVTableRow row = new CSVTableRow(m_CSVFieldSeparator);
			m_sw.WriteLine(row);
		}

		/// <summary>
		/// Close flushes the buffered rows and releases the file; a failure is reported by a
		/// message and otherwise ignored.
		/// </summary>
		private void CloseFile()
		{
			try
			{
				m_sw.Close();
			}
			catch (System.Exception)
			{
				MessageBox.Show(Properties.Resources.MSG_Cannot_Close_CSV,
					Properties.Resources.FileDialog_Export_Title,
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
		}
		#endregion
	}
}
