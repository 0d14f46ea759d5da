// Stand-in for the host program's API (Autodesk.Revit.DB.Analysis): analysis results stored per view
// (spatial field managers, result schemas, primitives with their points and values) and display styles.
// Stored results stay readable through public members (Primitives, FieldPrimitive.Results).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Analysis
{
    /// <summary>The analysis results of one view. Like the host, it needs no open transaction.</summary>
    public class SpatialFieldManager : Element
    {
        private readonly List<AnalysisResultSchema> m_schemas = new List<AnalysisResultSchema>();
        private readonly SortedDictionary<int, FieldPrimitive> m_primitives = new SortedDictionary<int, FieldPrimitive>();
        private IList<string> m_names;
        private int m_nextPrimitive, m_current;

        private SpatialFieldManager(View view, int numberOfMeasurements) : base(view.Document, BuiltInCategory.OST_AnalysisResults, "Analysis Results")
        {
            OwnerViewId = view.Id;
            NumberOfMeasurements = numberOfMeasurements;
            m_names = Enumerable.Range(1, numberOfMeasurements).Select(i => "Measurement " + i).ToList();
        }

        public static SpatialFieldManager GetSpatialFieldManager(View view) =>
            view.Document.Elements.OfType<SpatialFieldManager>().FirstOrDefault(s => s.OwnerViewId == view.Id);

        public static SpatialFieldManager CreateSpatialFieldManager(View view, int numberOfMeasurements)
        {
            if (numberOfMeasurements < 1) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("numberOfMeasurements must be positive.");
            if (GetSpatialFieldManager(view) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The view already has a spatial field manager.");
            return view.Document.AddElement(new SpatialFieldManager(view, numberOfMeasurements), true);
        }

        public int NumberOfMeasurements { get; }
        public bool ResultsVisibleInView { get; set; } = true;
        public IList<string> MeasurementNames => m_names.ToList();

        public int CurrentMeasurement
        {
            get => m_current;
            set
            {
                if (value < 0 || value >= NumberOfMeasurements) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The measurement index is out of range.");
                m_current = value;
            }
        }

        public void SetMeasurementNames(IList<string> names)
        {
            if (names.Count != NumberOfMeasurements) throw new Autodesk.Revit.Exceptions.ArgumentException("The number of names must equal the number of measurements.");
            m_names = names.ToList();
        }

        public int RegisterResult(AnalysisResultSchema schema)
        {
            if (m_schemas.Any(s => s.Name == schema.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A result schema with this name is already registered.");
            m_schemas.Add(schema.Copy());
            return m_schemas.Count - 1;
        }

        public IList<int> GetRegisteredResults() => Enumerable.Range(0, m_schemas.Count).ToList();

        /// <summary>A copy: changes reach the manager only through SetResultSchema.</summary>
        public AnalysisResultSchema GetResultSchema(int resultIndex) => Schema(resultIndex).Copy();

        public void SetResultSchema(int resultIndex, AnalysisResultSchema schema)
        {
            Schema(resultIndex);
            m_schemas[resultIndex] = schema.Copy();
        }

        private AnalysisResultSchema Schema(int index) =>
            index >= 0 && index < m_schemas.Count ? m_schemas[index] : throw new Autodesk.Revit.Exceptions.ArgumentException("No result schema is registered with this index.");

        public int AddSpatialFieldPrimitive(Reference reference)
        {
            var face = Document.GetElement(reference)?.GetGeometryObjectFromReference(reference) as Face
                ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The reference does not point to a face.");
            int id = m_nextPrimitive++;
            m_primitives[id] = new FieldPrimitive(reference);
            return id;
        }

        /// <summary>Stores the values of one primitive for one registered result. Every point needs one value per
        /// measurement (or none); a different count throws ArgumentsInconsistentException.</summary>
        public void UpdateSpatialFieldPrimitive(int idx, FieldDomainPoints fieldDomainPoints, FieldValues fieldValues, int resultIndex)
        {
            if (!m_primitives.TryGetValue(idx, out var primitive)) throw new Autodesk.Revit.Exceptions.ArgumentException("No primitive has this index.");
            Schema(resultIndex);
            var points = ((FieldDomainPointsByUV)fieldDomainPoints).Points;
            var values = fieldValues.Values;
            if (points.Count != values.Count)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The number of values differs from the number of points.");
            if (values.Any(v => v.Values.Count != 0 && v.Values.Count != NumberOfMeasurements))
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("A point has a number of values different from the number of measurements.");
            primitive.Results[resultIndex] = new FieldResult(points, values);
        }

        public void RemoveSpatialFieldPrimitive(int idx)
        {
            if (!m_primitives.Remove(idx)) throw new Autodesk.Revit.Exceptions.ArgumentException("No primitive has this index.");
        }

        public void Clear() => m_primitives.Clear();

        /// <summary>Read-back for the host program and tests: the primitives by index.</summary>
        public IReadOnlyDictionary<int, FieldPrimitive> Primitives => m_primitives;
    }

    /// <summary>One face of results: its reference, and per registered result index the points and values.</summary>
    public class FieldPrimitive
    {
        internal FieldPrimitive(Reference reference) { Reference = reference; }
        public Reference Reference { get; }
        public Dictionary<int, FieldResult> Results { get; } = new Dictionary<int, FieldResult>();
    }

    public class FieldResult
    {
        internal FieldResult(IList<UV> points, IList<ValueAtPoint> values) { Points = points.ToList(); Values = values.ToList(); }
        public IList<UV> Points { get; }
        public IList<ValueAtPoint> Values { get; }
    }

    public abstract class FieldDomainPoints { }

    public class FieldDomainPointsByUV : FieldDomainPoints
    {
        public FieldDomainPointsByUV(IList<UV> points) { Points = points.ToList(); }
        public IList<UV> Points { get; }
    }

    public class ValueAtPoint
    {
        public ValueAtPoint(IList<double> values) { Values = values.ToList(); }
        public IList<double> Values { get; }
    }

    public class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values.ToList(); }
        public IList<ValueAtPoint> Values { get; }
    }

    public class AnalysisResultSchema
    {
        private List<string> m_unitNames = new List<string>();
        private List<double> m_multipliers = new List<double>();
        private int m_units;

        public AnalysisResultSchema(string name, string description) { Name = name; Description = description; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsVisible { get; set; } = true;
        public ElementId AnalysisDisplayStyleId { get; set; } = ElementId.InvalidElementId;
        public IList<string> UnitNames => m_unitNames.ToList();
        public IList<double> UnitMultipliers => m_multipliers.ToList();

        public int CurrentUnits
        {
            get => m_units;
            set
            {
                if (value < 0 || value >= Math.Max(1, m_unitNames.Count)) throw new Autodesk.Revit.Exceptions.ArgumentOutOfRangeException("The unit index is out of range.");
                m_units = value;
            }
        }

        public void SetUnits(IList<string> names, IList<double> multipliers)
        {
            if (names.Count != multipliers.Count || names.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("Unit names and multipliers differ in number.");
            m_unitNames = names.ToList();
            m_multipliers = multipliers.ToList();
            m_units = 0;
        }

        internal AnalysisResultSchema Copy()
        {
            var c = (AnalysisResultSchema)MemberwiseClone();
            c.m_unitNames = m_unitNames.ToList();
            c.m_multipliers = m_multipliers.ToList();
            return c;
        }
    }

    public class AnalysisDisplayStyle : Element
    {
        private AnalysisDisplayStyle(Document doc, string name) : base(doc, BuiltInCategory.OST_AnalysisDisplayStyle, name) { }

        public AnalysisDisplayColoredSurfaceSettings ColoredSurfaceSettings { get; private set; }
        public AnalysisDisplayMarkersAndTextSettings MarkersAndTextSettings { get; private set; }
        public AnalysisDisplayColorSettings ColorSettings { get; private set; }
        public AnalysisDisplayLegendSettings LegendSettings { get; private set; }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayColoredSurfaceSettings coloredSurfaceSettings,
            AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            var s = Create(document, name, colorSettings, legendSettings);
            s.ColoredSurfaceSettings = coloredSurfaceSettings;
            return s;
        }

        public static AnalysisDisplayStyle CreateAnalysisDisplayStyle(Document document, string name, AnalysisDisplayMarkersAndTextSettings markersAndTextSettings,
            AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            var s = Create(document, name, colorSettings, legendSettings);
            s.MarkersAndTextSettings = markersAndTextSettings;
            return s;
        }

        private static AnalysisDisplayStyle Create(Document document, string name, AnalysisDisplayColorSettings colorSettings, AnalysisDisplayLegendSettings legendSettings)
        {
            if (FindByName(document, name) != ElementId.InvalidElementId) throw new Autodesk.Revit.Exceptions.ArgumentException("A display style with this name already exists.");
            var s = document.AddElement(new AnalysisDisplayStyle(document, name));
            s.ColorSettings = colorSettings;
            s.LegendSettings = legendSettings;
            return s;
        }

        public static ElementId FindByName(Document document, string name) =>
            document.Elements.OfType<AnalysisDisplayStyle>().FirstOrDefault(s => s.Name == name)?.Id ?? ElementId.InvalidElementId;
    }

    public class AnalysisDisplayColoredSurfaceSettings
    {
        public bool ShowContourLines { get; set; }
        public bool ShowGridLines { get; set; }
    }

    public enum AnalysisDisplayStyleMarkerType { Square, Triangle, Circle }
    public enum AnalysisDisplayStyleMarkerTextLabelType { ShowAll, ShowNone }

    public class AnalysisDisplayMarkersAndTextSettings
    {
        public AnalysisDisplayStyleMarkerType MarkerType { get; set; }
        public double MarkerSize { get; set; }
        public double Rounding { get; set; }
        public AnalysisDisplayStyleMarkerTextLabelType TextLabelType { get; set; }
        public ElementId TextTypeId { get; set; } = ElementId.InvalidElementId;
    }

    public enum AnalysisDisplayStyleColorSettingsType { GradientColor, SolidColorRanges }

    public class AnalysisDisplayColorSettings
    {
        private List<AnalysisDisplayColorEntry> m_entries = new List<AnalysisDisplayColorEntry>();
        public AnalysisDisplayStyleColorSettingsType ColorSettingsType { get; set; }
        public Color MaxColor { get; set; }
        public Color MinColor { get; set; }
        public void SetIntermediateColors(IList<AnalysisDisplayColorEntry> entries) => m_entries = entries.ToList();
        public IList<AnalysisDisplayColorEntry> GetIntermediateColors() => m_entries.ToList();
    }

    public class AnalysisDisplayColorEntry
    {
        public AnalysisDisplayColorEntry(Color color) { Color = color; }
        public AnalysisDisplayColorEntry(Color color, double value) { Color = color; Value = value; }
        public Color Color { get; }
        public double Value { get; }
    }

    public class AnalysisDisplayLegendSettings
    {
        public double Rounding { get; set; }
        public bool ShowDataDescription { get; set; }
        public bool ShowLegend { get; set; }
        public ElementId HeadingTextTypeId { get; set; } = ElementId.InvalidElementId;
        public ElementId TextTypeId { get; set; } = ElementId.InvalidElementId;
    }
}
