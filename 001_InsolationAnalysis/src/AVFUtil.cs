/*
 * Sets up the Revit analysis display styles used to show solar results. Each style is created only
 * when no AnalysisDisplayStyle of that name exists in the document. CreateAnalysisDisplayStyles
 * pairs a colour list with a value list of equal length and passes them to
 * CreateColoredSurfaceStyle or CreateMarkersTextStyle. Those methods look the name up, build
 * colour settings through GetDisplayColorSettings and legend settings through GetLegendSettings,
 * then create the style. A value of -1 leaves that colour's position for Revit to distribute, and
 * text settings reuse the first text note type that GetTextNoteType matches by font and size.
 */
#region Revit Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using InsolationAnalysis.Properties;
#endregion

namespace InsolationAnalysis
{
    /// <summary>
    /// Holds only static helpers, so every call works directly on the document it is given and
    /// keeps no state of its own apart from the colour fields.
    /// </summary>
    public class AVFUtil
    {
        /// <summary>
        /// These RGB colours are shared by the palette builders below. The payback palette uses
        /// green through darkbrown and then black in that order, so reordering them changes which
        /// value band each colour marks.
        /// </summary>
        private static Color yellow = new(255, 255, 0);
        private static Color yellow2 = new(249, 249, 0);
        private static Color red = new(255, 0, 0);
        private static Color blue = new(0, 0, 255);
        private static Color brightGreen = new(128, 255, 0);
        private static Color purple = new(128, 0, 128);
        private static Color black = new(0, 0, 0);
        private static Color green = new(0, 215, 0);
        private static Color olivegreen = new(128, 171, 0);
        private static Color orangegreen = new(192, 149, 0);
        private static Color lightorange = new(224, 138, 0);
        private static Color mediumorange = new(240, 133, 0);
        private static Color brightorange = new(255, 128, 0);
        private static Color brownorange = new(191, 96, 0);
        private static Color lightbrown = new(159, 80, 0);
        private static Color coffee = new(143, 72, 0);
        private static Color mediumbrown = new(135, 68, 0);
        private static Color darkbrown = new(128, 64, 0);


        #region Method - CreateAnalysisDisplayStyle (all analysis styles)
        /// <summary>
        /// Creates eight scaled gradient styles that share the blue-red-yellow palette, then the
        /// default surface and marker styles, then three PV styles. Each call returns an existing
        /// style untouched when the name is already present, so running this again does not apply
        /// changed colours or values to styles already in the document. The styles returned by
        /// these calls are not used here.
        /// </summary>
        public static void CreateAnalysisDisplayStyles
          (Document revitDocument)
        {
            List<Color> colors = GetSARColors();
            // Example: GetValuesList(200000) gives [0, -1, 200000]. Blue is pinned at 0, yellow at
            // 200000, and red is placed by Revit between them.
            List<double> values = GetValuesList(200000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisAnnual200kwh, colors, values);
            values = GetValuesList(500000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisAnnual500kwh, colors, values);
            values = GetValuesList(2000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisDaily2kwh, colors, values);
            values = GetValuesList(5000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisDaily5kwh, colors, values);
            values = GetValuesList(10000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisDaily10kwh, colors, values);
            values = GetValuesList(200);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisHourly200kwh, colors, values);
            values = GetValuesList(500);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisHourly500kwh, colors, values);
            values = GetValuesList(1000);
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisHourly1000kwh, colors, values);
            // Default Style
            colors = GetSARDefaultColors();
            // Clear empties the list last filled for the hourly 1000 style.
            // GetDisplayColorSettings has already turned its numbers into colour entries before
            // this point.
            values.Clear();
            // With all three values at -1, GetDisplayColorSettings keeps only the middle colour as
            // an entry, because the first and last indexes are skipped. Purple and yellow then act
            // only as the min and max colours.
            values.Add(-1.0); // shading
            values.Add(-1.0); // shading
            values.Add(-1.0); // shading
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisDefault, colors, values);
            // The same colours and values feed a markers-and-text style under a separate name, so
            // surface and point displays share one colour scheme.
            CreateMarkersTextStyle(revitDocument, Resources.AVFStyle_SolarAnalysisDefaultPts, colors, values);
            // PV Style
            colors = GetPVDefaultColors();
            values = GetPVValuesList();
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisPVDefault, colors, values);
            values = GetPVEnergyValuesList();
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisPVEnergy, colors, values);
            colors = GetPVPaybackColors();
            values = GetPVPaybackValuesList();
            // Passing gradient as false switches this style to solid colour ranges, so each of the
            // twelve payback colours fills a band instead of blending into the next.
            CreateColoredSurfaceStyle(revitDocument, Resources.AVFStyle_SolarAnalysisPVPayback, colors, values, false);
        }
        #endregion

        #region Method - GetSARColors
        /// <summary>
        /// Order matters here: GetDisplayColorSettings uses the first colour as MinColor and the
        /// last as MaxColor.
        /// </summary>
        private static List<Color> GetSARColors()
        {
            List<Color> colors = new List<Color>();
            colors.Add(blue);
            colors.Add(red);
            colors.Add(yellow);
            return colors;
        }
        #endregion

        #region Method - GetSARDefaultColors
        /// <summary>
        /// This palette is paired with an all -1 value list, so only brightGreen becomes an
        /// intermediate entry.
        /// </summary>
        private static List<Color> GetSARDefaultColors()
        {
            List<Color> colors = new List<Color>();
            colors.Add(purple);
            colors.Add(brightGreen);
            colors.Add(yellow);
            return colors;
        }
        #endregion

        #region Method - GetPVDefaultColors
        /// <summary>
        /// These colours are built inline and are not kept as fields; they serve both the PV
        /// default and PV energy styles.
        /// </summary>
        private static List<Color> GetPVDefaultColors()
        {
            List<Color> colors = new List<Color>();
            colors.Add(new Color(136, 128, 128));
            colors.Add(new Color(255, 107, 64));
            colors.Add(new Color(255, 255, 50));
            return colors;
        }
        #endregion

        #region Method - GetPVPaybackColors
        /// <summary>
        /// Returns twelve colours to match the twelve values of GetPVPaybackValuesList. If the
        /// counts differ, CreateColoredSurfaceStyle creates no style.
        /// </summary>
        private static List<Color> GetPVPaybackColors()
        {
            List<Color> colors = new List<Color>();
            colors.Add(green);
            colors.Add(olivegreen);
            colors.Add(orangegreen);
            colors.Add(lightorange);
            colors.Add(mediumorange);
            colors.Add(brightorange);
            colors.Add(brownorange);
            colors.Add(lightbrown);
            colors.Add(coffee);
            colors.Add(mediumbrown);
            colors.Add(darkbrown);
            colors.Add(black);
            return colors;
        }
        #endregion

        #region Method - GetValuesList
        /// <summary>
        /// set the values for each color
        /// to set the values automatically with a gradient distribution, set the corresponding value to negative, i.e. -1.0
        /// </summary>
        static List<double> GetValuesList(double maxVal)
        {
            // Builds three slots to line up with the three colours of the SAR palette. The middle
            // -1 lets Revit place the middle colour, and the first slot pins the low colour at 0.
            List<double> values = new();
            values.Add(0.0);
            values.Add(-1.0);
            values.Add(maxVal);
            return values;
        }
        #endregion

        #region Method - GetPVValuesList
        static List<double> GetPVValuesList()
        {
            List<double> values = new();
            // Has the same three-slot shape as GetValuesList, but the lower anchor is 800000
            // rather than 0, so the low colour starts there.
            values.Add(800000.0);
            values.Add(-1.0);
            values.Add(1500000.0);
            return values;
        }
        #endregion

        #region Method - GetPVEnergyValuesList
        static List<double> GetPVEnergyValuesList()
        {
            // Pins the low colour at 150000 and the high colour at 250000, with the middle colour
            // placed automatically.
            List<double> values = new();
            values.Add(150000.0);
            values.Add(-1.0);
            values.Add(250000.0);
            return values;
        }
        #endregion

        #region Method - GetPVPaybackValuesList
        static List<double> GetPVPaybackValuesList()
        {
            // Fixed anchors sit at 10, 20, 30 and 50. There are four automatic slots between 10
            // and 20 and four between 20 and 30, while 30 and 50 are adjacent with nothing in
            // between.
            List<double> values = new List<double>();
            values.Add(10);
            values.Add(-1);
            values.Add(-1);
            values.Add(-1);
            values.Add(-1);
            values.Add(20);
            values.Add(-1);
            values.Add(-1);
            values.Add(-1);
            values.Add(-1);
            values.Add(30);
            values.Add(50);
            return values;
        }
        #endregion

        #region CreateColoredSurfaceStyle
        /// <summary>
        /// Creates an Analysis Display Style Colored Surface if it doesn't alredy exist
        /// Used when displaying Analysis Results on surfaces
        /// </summary>
        /// <param name="revitDocument">The active Revit document.</param>
        /// <param name="name">The name of the new Analysis Display Style to be created.</param>
        /// <param name="colors">Analysis Display Color Entry Colors.</param>
        /// <param name="values">Analysis Display Color Entry Values, or -1.0 to distribute automatically.</param>
        private static AnalysisDisplayStyle CreateColoredSurfaceStyle
          (Document revitDocument,
           string name,
           List<Color> colors,
           List<double> values, bool gradient = true)
        {
            // Stays null when the colour and value lists differ in length, so the caller gets null
            // rather than an exception.
            AnalysisDisplayStyle analysisDisplayStyle = null;
            // If the Analysis Display Style doesn't exist, create it
            FilteredElementCollector collector
              = new FilteredElementCollector(revitDocument);
            ICollection<Element> collection
              = collector.OfClass
                (typeof(AnalysisDisplayStyle)).ToElements();
            // Styles are matched by exact Name string, and every AnalysisDisplayStyle in the
            // document is collected on each call.
            IEnumerable<Element> analysisList
              = from element in collection where element.Name == name select element;
            // An existing style is returned as it is, and the colors, values and gradient
            // arguments are not applied to it.
            if (analysisList.Count() == 0)
            {
                // GetDisplayColorSettings reads colours and values by the same index, so creation
                // is skipped when the list lengths differ.
                if (colors.Count == values.Count)
                {
                    // Creating a Revit element needs an open transaction on the document, and this
                    // method does not start one.
                    AnalysisDisplayColoredSurfaceSettings
                      colorSurfaceSettings
                        = new AnalysisDisplayColoredSurfaceSettings();
                    // Contour lines are turned off so that only the coloured surface is drawn.
                    colorSurfaceSettings.ShowContourLines = false;
                    AnalysisDisplayColorSettings colorSettings
                      = GetDisplayColorSettings(colors, values, gradient);
                    AnalysisDisplayLegendSettings legendSettings
                      = GetLegendSettings(revitDocument);
                    // Create a new Analysis Display Style
                    analysisDisplayStyle
                      = AnalysisDisplayStyle.CreateAnalysisDisplayStyle
                        (revitDocument,
                        name, colorSurfaceSettings, colorSettings,
                        legendSettings);
                }
            }
            else
            {
                // ElementAt(0) takes the first match. If several styles share the name, the one
                // returned depends on collector order.
                analysisDisplayStyle
                  = analysisList.Cast<AnalysisDisplayStyle>().ElementAt(0);
            }
            return analysisDisplayStyle;
        }
        #endregion

        #region Method - GetLegendSettings
        static AnalysisDisplayLegendSettings GetLegendSettings
          (Document revitDocument)
        {
            // Every style created here gets the same legend configuration, with the legend and
            // data description both shown.
            AnalysisDisplayLegendSettings legendSettings
              = new AnalysisDisplayLegendSettings();
            legendSettings.Rounding = 1;
            legendSettings.ShowDataDescription = true;
            legendSettings.ShowLegend = true;
            //-------------------------------
            ElementId textId = GetTextNoteType(revitDocument);
            // GetTextNoteType is called twice with the same document, so the heading and body text
            // get the same type. If no type matches, both keep the values a new
            // AnalysisDisplayLegendSettings starts with.
            if (textId != ElementId.InvalidElementId)
            {
                legendSettings.HeadingTextTypeId = textId;
            }
            //-------------------------------
            textId = GetTextNoteType(revitDocument);
            if (textId != ElementId.InvalidElementId)
            {
                legendSettings.TextTypeId = textId;
            }
            //-------------------------------
            return legendSettings;
        }
        #endregion

        #region Method - CreateMarkersTextStyle
        /// <summary>
        /// Creates an Analysis Display Style Markers and Text if it doesn't already exist
        /// Used when displaying Analysis Results on the surface
        /// </summary>
        /// <param name="revitDocument">The active Revit document.</param>
        /// <param name="name">The name of the new Analysis Display Style to be created.</param>
        /// <param name="colors">Analysis Display Color Entry Colors.</param>
        /// <param name="values">Analysis Display Color Entry Values.</param>
        private static AnalysisDisplayStyle CreateMarkersTextStyle
          (Document revitDocument,
            string name,
            List<Color> colors,
            List<double> values)
        {
            // Follows the same lookup-then-create pattern as CreateColoredSurfaceStyle, and
            // returns null on a length mismatch.
            AnalysisDisplayStyle analysisDisplayStyle = null;
            // If the Analysis Display Style doesn't exist, create it
            FilteredElementCollector collector
              = new FilteredElementCollector(revitDocument);
            ICollection<Element> collection
              = collector.OfClass
                (typeof(AnalysisDisplayStyle)).ToElements();
            IEnumerable<Element> analysisList
              = from element in collection where element.Name == name select element;
            if (analysisList.Count() == 0)
            {
                if (colors.Count == values.Count)
                {
                    AnalysisDisplayMarkersAndTextSettings
                      markersTextSettings
                        = new AnalysisDisplayMarkersAndTextSettings();
                    markersTextSettings.MarkerType
                      = AnalysisDisplayStyleMarkerType.Square;
                    // Revit lengths are in feet, so 0.125 / 12 ≈ 0.0104 ft gives a 1/8 inch square
                    // marker.
                    markersTextSettings.MarkerSize = 0.125 / 12.0;
                    markersTextSettings.Rounding = 1;
                    // ShowAll labels every marker with its value, and those labels use the text
                    // type found below when one matches.
                    markersTextSettings.TextLabelType
                      = AnalysisDisplayStyleMarkerTextLabelType.ShowAll;
                    ElementId textId = GetTextNoteType(revitDocument);
                    if (textId != ElementId.InvalidElementId)
                    {
                        markersTextSettings.TextTypeId = textId;
                    }
                    // Always uses a gradient here, unlike the surface method, which lets the
                    // caller choose.
                    AnalysisDisplayColorSettings colorSettings
                      = GetDisplayColorSettings(colors, values, true);
                    AnalysisDisplayLegendSettings legendSettings
                      = GetLegendSettings(revitDocument);
                    // Create a new Analysis Display Style
                    analysisDisplayStyle
                      = AnalysisDisplayStyle.CreateAnalysisDisplayStyle
                        (revitDocument,
                        name,
                        markersTextSettings,
                        colorSettings,
                        legendSettings);
                }
            }
            else
            {
                // As in the surface method, an existing style wins and the given settings are
                // ignored.
                analysisDisplayStyle
                  = analysisList.Cast<AnalysisDisplayStyle>().ElementAt(0);
            }
            return analysisDisplayStyle;
        }
        #endregion

        #region Method - GetDisplayColorSettings
        /// <summary>
        /// Create display color settings
        /// </summary>
        /// <param name="colors">Analysis Display Color Entry Colors.</param>
        /// <param name="values">Analysis Display Color Entry Values.</param>
        /// <returns>AnalysisDisplayColorSettings.</returns>
        static AnalysisDisplayColorSettings GetDisplayColorSettings
          (List<Color> colors, List<double> values, bool gradient = true)
        {
            // Colours and values must have equal length and at least one entry. Both callers check
            // the length, but an empty list would throw at the MaxColor line.
            AnalysisDisplayColorSettings colorSettings
              = new AnalysisDisplayColorSettings();
            // Gradient blends between entries. SolidColorRanges fills each band between entries
            // with one colour.
            if (gradient)
            {
                colorSettings.ColorSettingsType
                  = AnalysisDisplayStyleColorSettingsType.GradientColor;
            }
            else
            {
                colorSettings.ColorSettingsType
                  = AnalysisDisplayStyleColorSettingsType.SolidColorRanges;
            }
            // Max Color
            colorSettings.MaxColor = colors[colors.Count - 1];
            // Min Color
            colorSettings.MinColor = colors[0];
            // Intermediate Colors
            IList<AnalysisDisplayColorEntry> intermediateColors
              = new List<AnalysisDisplayColorEntry>();
            // Walks the colours and reads values at the same index, relying on the equal-length
            // check both callers make.
            for (int index = 0; index < colors.Count; index++)
            {
                AnalysisDisplayColorEntry entry = null;
                // A non-negative value pins the colour at that value. A negative value is kept
                // only at an interior index, so a -1 in the first or last slot adds no entry.
                // Trace [0, -1, 200000]: the entries are (blue, 0), (red, automatic) and (yellow,
                // 200000).
                if (values[index] >= 0)
                {
                    entry
                      = new AnalysisDisplayColorEntry(colors[index], values[index]);
                }
                else if (index > 0 && index < values.Count - 1)
                {
                    // An entry built with only a colour leaves its value for Revit to distribute
                    // among the pinned entries.
                    entry = new AnalysisDisplayColorEntry(colors[index]);
                }
                if (entry != null)
                {
                    intermediateColors.Add(entry);
                }
            }
            // The entries are set in list order, which follows colour order rather than sorted
            // values.
            colorSettings.SetIntermediateColors(intermediateColors);
            return colorSettings;
        }
        #endregion

        #region Method - GetAnalysisDisplayStyle
        /// <summary>
        /// Gets an analysis display style by name if it exists.
        /// </summary>
        /// <param name="revitDocument">The active revit document.</param>
        /// <param name="name">The name of the Analysis Display Style.</param>
        private static AnalysisDisplayStyle GetAnalysisDisplayStyle
          (Document revitDocument, string name)
        {
            // Returns null when no style has this name; otherwise it returns the first match,
            // using the same lookup the create methods do inline.
            AnalysisDisplayStyle analysisDisplayStyle = null;
            FilteredElementCollector collector
              = new FilteredElementCollector(revitDocument);
            ICollection<Element> collection =
              collector.OfClass(typeof(AnalysisDisplayStyle)).ToElements();
            IEnumerable<Element> analysisDisplayStyleCollection =
              from element in collection
              where element.Name == name
              select element;
            if (analysisDisplayStyleCollection.Count() > 0)
            {
                analysisDisplayStyle =
                  analysisDisplayStyleCollection.Cast
                  <AnalysisDisplayStyle>().ElementAt(0);
            }
            return analysisDisplayStyle;
        }
        #endregion

        #region Method - GetTextNoteType
        /// <summary>
        /// Gets a TextNoteType by Parameter with name Arial and size 3/32"
        /// </summary>
        /// <param name="revitDocument"></param>
        /// <returns></returns>
        static ElementId GetTextNoteType
          (Document revitDocument)
        {
            // Stays invalid if nothing matches or if any call in the loop throws. Callers then
            // leave their text type settings unchanged.
            ElementId textNoteTypeId = ElementId.InvalidElementId;
            try
            {
                FilteredElementCollector collector
                  = new FilteredElementCollector(revitDocument);
                ICollection<Element> collection =
                  collector.OfClass(typeof(TextNoteType)).ToElements();
                // The collector is filtered to TextNoteType, so the foreach cast holds for each
                // element.
                foreach (TextNoteType textNoteType in collection)
                {
                    // Text font
                    Parameter textParameter =
                      textNoteType.get_Parameter
                      ((BuiltInParameter)(-1006300));
                    // If the parameter or its string is null, an exception is thrown here, and the
                    // empty catch below ends the whole search with the invalid id.
                    string textVal = textParameter.AsString();
                    // Contains is case-sensitive and matches any font name that includes Arial.
                    if (textVal.Contains("Arial"))
                    {
                        // TEXT_SIZE = "Text Size"
                        textParameter =
                          textNoteType.get_Parameter
                          ((BuiltInParameter)(-1006301));
                        // A type without the size parameter is skipped, and the search moves on to
                        // the next type.
                        if (textParameter != null)
                        {
                            double textParamValue = 0;
                            // For a millimetre parameter the target is 2.5 mm given in feet (2.5 /
                            // 304.8 ≈ 0.0082021). Otherwise it is 3/32 inch in feet (3/32 / 12 =
                            // 0.0078125).
                            if (textParameter.GetUnitTypeId() ==
                              UnitTypeId.Millimeters)
                            {
                                // Convert to " - text size is 3/32in (2.50mm)
                                textParamValue = 0.0082020997375328118;
                            }
                            else
                            {
                                //Text Size = 3/32 inches
                                textParamValue = 0.0078125; // feet
                            }
                            double textSize =
                              textParameter.AsDouble();
                            // The tolerance is 0.001 ft. Worked example: 0.0082021 − 0.0078125 ≈
                            // 0.00039, so either target also accepts a type set to the other size.
                            // An inch-based type at exactly 0.0078125 passes with a difference of
                            // 0.
                            if (Math.Abs(textSize - textParamValue) < 0.001)
                            {
                                textNoteTypeId = textNoteType.Id;
                                // Stops at the first type that matches, so the type chosen depends
                                // on collector order when several qualify.
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // The id is returned for use as a TextTypeId or HeadingTextTypeId, and callers compare
            // it with InvalidElementId before applying it.
            return textNoteTypeId;
        }
        #endregion
    }
}
