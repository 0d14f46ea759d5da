// Stand-in for the host program's API (Autodesk.Revit.DB): element ids, elements, categories, parameters,
// views with sun-and-shadow settings, site and project location, family types. Plain in-memory objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public long Value { get; }
        public int IntegerValue => (int)Value;
        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId other) => Value.CompareTo(other.Value);
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Element
    {
        internal readonly List<Parameter> m_params = new List<Parameter>();
        internal readonly Dictionary<Guid, Entity> m_entities = new Dictionary<Guid, Entity>();
        internal XYZ m_boxMin, m_boxMax;   // masses and roofs: an axis-aligned box (feet)
        private Solid m_solid;             // faces with references, kept so that one face stays one object
        private string m_name;
        private readonly string m_uniqueId = Guid.NewGuid().ToString();

        internal Element(Document doc, BuiltInCategory? category, string name)
        {
            Document = doc;
            m_name = name ?? "";
            if (category.HasValue) Category = doc.Settings.Categories.get_Item(category.Value);
        }

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; }
        public Category Category { get; }
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public Location Location { get; internal set; }
        public virtual string Name { get => m_name; set { var old = m_name; Document.Change(this, () => m_name = old); m_name = value; } }

        /// <summary>False once the element is deleted.</summary>
        public bool IsValidObject => Document.ContainsElement(this);

        /// <summary>Throws for a deleted element, as the host does for a stale object.</summary>
        public string UniqueId
        {
            get { if (!IsValidObject) throw new Autodesk.Revit.Exceptions.InvalidObjectException("The referenced object is not valid."); return m_uniqueId; }
        }

        public ParameterSet Parameters => new ParameterSet(m_params);
        public Parameter get_Parameter(BuiltInParameter parameterId) => m_params.FirstOrDefault(p => p.BuiltIn == parameterId);
        public Parameter LookupParameter(string name) => m_params.FirstOrDefault(p => p.Definition.Name == name);
        internal Parameter AddParameter(Definition def, object value, BuiltInParameter? builtIn = null)
        {
            var p = new Parameter(this, def, value) { BuiltIn = builtIn };
            m_params.Add(p);
            return p;
        }

        public bool IsHidden(View view) => view.m_hiddenElements.Contains(Id);

        /// <summary>The box solid (one Solid with six planar faces); null for elements without geometry.</summary>
        public GeometryElement get_Geometry(Options options)
        {
            if (m_boxMin == null) return null;
            var solid = options != null && options.ComputeReferences ? GetSolid() : Solid.Box(this, m_boxMin, m_boxMax, false);
            return new GeometryElement(new List<GeometryObject> { solid });
        }

        internal Solid GetSolid() => m_solid ?? (m_solid = Solid.Box(this, m_boxMin, m_boxMax, true));

        public GeometryObject GetGeometryObjectFromReference(Reference reference)
        {
            if (reference == null || m_boxMin == null || reference.ElementId != Id) return null;
            var faces = GetSolid().Faces;
            return reference.FaceIndex >= 0 && reference.FaceIndex < faces.Size ? faces[reference.FaceIndex] : null;
        }

        /// <summary>Hook for the host program and tests: moves or resizes the box (inside a transaction);
        /// this is a geometry change for updaters and DocumentChanged.</summary>
        public void SetBox(XYZ min, XYZ max)
        {
            XYZ oldMin = m_boxMin, oldMax = m_boxMax;
            Document.Change(this, () => { m_boxMin = oldMin; m_boxMax = oldMax; m_solid = null; }, true);
            Place(min, max);
        }

        internal void Place(XYZ a, XYZ b)
        {
            m_boxMin = new XYZ(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z));
            m_boxMax = new XYZ(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z));
            m_solid = null;
        }

        public Entity GetEntity(Schema schema) =>
            m_entities.TryGetValue(schema.GUID, out var e) ? e.Copy() : new Entity();

        public void SetEntity(Entity entity)
        {
            var guid = entity.Schema.GUID;
            bool had = m_entities.TryGetValue(guid, out var old);
            Document.Change(this, () => { if (had) m_entities[guid] = old; else m_entities.Remove(guid); });
            m_entities[guid] = entity.Copy();
        }

        public static ChangeType GetChangeTypeGeometry() => new ChangeType(ChangeType.Geometry);
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(ChangeType.Addition);
        public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(ChangeType.Deletion);
    }

    public class ElementType : Element
    {
        internal ElementType(Document doc, BuiltInCategory? category, string name) : base(doc, category, name) { }
    }

    public class TextNoteType : ElementType
    {
        internal TextNoteType(Document doc, string name) : base(doc, null, name) { }
    }

    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_Ceilings = -2000038,
        OST_Columns = -2000100,
        OST_CurtainWallPanels = -2000170,
        OST_Levels = -2000240,
        OST_Views = -2000279,
        OST_AnalysisResults = -2000303,
        OST_AnalysisDisplayStyle = -2000304,
        // In the stand-in the display styles the code looks up by this category are the analysis display styles.
        OST_VisGraphDisplaySet = OST_AnalysisDisplayStyle,
        OST_Cameras = -2000500,
        OST_StructuralFoundation = -2001300,
        OST_StructuralFraming = -2001320,
        OST_StructuralColumns = -2001330,
        OST_Topography = -2001340,
        OST_ProjectInformation = -2003101,
        OST_Mass = -2003400,
        OST_SunStudy = -2009609,
        OST_RasterImages = -2000560,
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        MODEL_GRAPHICS_STYLE = -1005113,
        TEXT_FONT = -1006300,
        TEXT_SIZE = -1006301,
    }

    public class Category
    {
        internal Category(BuiltInCategory bic)
        {
            BuiltInCategory = bic;
            Id = new ElementId((long)bic);
            // The name is the enum name without its OST_ prefix, e.g. StructuralFraming for
            // OST_StructuralFraming; the host gives the category's localized display name instead,
            // such as Structural Framing.
            Name = bic.ToString().Replace("OST_", "");
        }
        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }
    }

    public class Categories
    {
        private readonly Dictionary<BuiltInCategory, Category> m_cats = new Dictionary<BuiltInCategory, Category>();
        public Category get_Item(BuiltInCategory category)
        {
            if (!m_cats.TryGetValue(category, out var c)) m_cats[category] = c = new Category(category);
            return c;
        }
        [IndexerName("ItemByCategory")]
        public Category this[BuiltInCategory category] => get_Item(category);
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public class Parameter
    {
        private object m_value;
        internal Parameter(Element owner, Definition def, object value)
        {
            Element = owner;
            Definition = def;
            m_value = value;
            StorageType = def.StorageType;
        }
        internal BuiltInParameter? BuiltIn;
        internal ForgeTypeId UnitTypeId = new ForgeTypeId();
        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool HasValue => m_value != null;

        public string AsString() => m_value as string;
        public double AsDouble() => m_value is double d ? d : 0.0;
        public int AsInteger() => m_value is int i ? i : 0;
        public ElementId AsElementId() => m_value as ElementId ?? ElementId.InvalidElementId;
        public ForgeTypeId GetUnitTypeId() => UnitTypeId;

        public bool Set(string value) => SetValue(StorageType.String, value);
        public bool Set(double value) => SetValue(StorageType.Double, value);
        public bool Set(int value) => SetValue(StorageType.Integer, value);
        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        // A value of another storage type is refused (false), as the host does.
        private bool SetValue(StorageType type, object value)
        {
            if (type != StorageType) return false;
            var old = m_value;
            Element.Document.Change(Element, () => m_value = old);
            m_value = value;
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> m_list;
        internal ParameterSet(IEnumerable<Parameter> items) { m_list = items.ToList(); }
        public int Size => m_list.Count;
        public bool IsEmpty => m_list.Count == 0;
        public IEnumerator GetEnumerator() => m_list.GetEnumerator();
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this("") { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Number { get; } = new ForgeTypeId("spec:number");
        public static class String { public static ForgeTypeId Text { get; } = new ForgeTypeId("spec:string.text"); }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("unit:millimeters");
        public static ForgeTypeId FractionalInches { get; } = new ForgeTypeId("unit:fractionalInches");
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId Graphics { get; } = new ForgeTypeId("group:graphics");
        public static ForgeTypeId Data { get; } = new ForgeTypeId("group:data");
    }

    public enum DisplayUnit { IMPERIAL = 1, METRIC = 2 }

    public enum ViewType { Undefined = 0, FloorPlan = 1, CeilingPlan = 2, Elevation = 3, Section = 117, ThreeD = 4, Schedule = 5, DrawingSheet = 6, Rendering = 10 }

    public enum SunAndShadowType { StillImage, OneDayStudy, MultiDayStudy, Lighting }

    public class View : Element
    {
        internal readonly HashSet<ElementId> m_hiddenCategories = new HashSet<ElementId>();
        internal readonly HashSet<ElementId> m_hiddenElements = new HashSet<ElementId>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> m_overrides = new Dictionary<ElementId, OverrideGraphicSettings>();
        private ElementId m_styleId = ElementId.InvalidElementId;

        internal View(Document doc, string name, ViewType type) : base(doc, BuiltInCategory.OST_Views, name) { ViewType = type; }

        public ViewType ViewType { get; }
        public bool IsTemplate { get; internal set; }
        public SunAndShadowSettings SunAndShadowSettings { get; internal set; }

        /// <summary>A 3D view keeps it in its "Analysis Display Style" parameter (MODEL_GRAPHICS_STYLE), which the add-in sets too.</summary>
        public ElementId AnalysisDisplayStyleId
        {
            get => get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE)?.AsElementId() ?? m_styleId;
            set
            {
                if (get_Parameter(BuiltInParameter.MODEL_GRAPHICS_STYLE) is Parameter p) { p.Set(value ?? ElementId.InvalidElementId); return; }
                var old = m_styleId; Document.Change(this, () => m_styleId = old); m_styleId = value ?? ElementId.InvalidElementId;
            }
        }

        public bool GetCategoryHidden(ElementId categoryId) => m_hiddenCategories.Contains(categoryId);
        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            bool was = m_hiddenCategories.Contains(categoryId);
            Document.Change(this, () => { if (was) m_hiddenCategories.Add(categoryId); else m_hiddenCategories.Remove(categoryId); });
            if (hide) m_hiddenCategories.Add(categoryId); else m_hiddenCategories.Remove(categoryId);
        }

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
            m_overrides.TryGetValue(elementId, out var o) ? o.Copy() : new OverrideGraphicSettings();

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrides)
        {
            bool had = m_overrides.TryGetValue(elementId, out var old);
            Document.Change(this, () => { if (had) m_overrides[elementId] = old; else m_overrides.Remove(elementId); });
            m_overrides[elementId] = overrides.Copy();
        }

        /// <summary>True when the element shows in this view: a model element (one with geometry) or an element
        /// owned by this view, with a category that is not hidden here, and not hidden itself.</summary>
        internal bool Shows(Element e) =>
            e.Category != null && (e.m_boxMin != null && e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == Id)
            && !m_hiddenCategories.Contains(e.Category.Id) && !m_hiddenElements.Contains(e.Id);
    }

    public class View3D : View
    {
        internal View3D(Document doc, string name) : base(doc, name, ViewType.ThreeD) { }
        public bool IsPerspective { get; internal set; }
    }

    public class ImageView : View
    {
        internal ImageView(Document doc, string name) : base(doc, name, ViewType.Rendering) { }
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        private Color() { }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public bool IsValid { get; }
        public static Color InvalidColorValue { get; } = new Color();
    }

    public class OverrideGraphicSettings
    {
        public Color ProjectionLineColor { get; private set; } = Color.InvalidColorValue;
        public OverrideGraphicSettings SetProjectionLineColor(Color color) { ProjectionLineColor = color; return this; }
        internal OverrideGraphicSettings Copy() => (OverrideGraphicSettings)MemberwiseClone();
    }

    public class SunAndShadowSettings : Element
    {
        private SunAndShadowType m_type = SunAndShadowType.StillImage;
        private DateTime m_start, m_end;
        private bool m_sunriseToSunset, m_dst;

        internal SunAndShadowSettings(Document doc, View owner) : base(doc, BuiltInCategory.OST_SunStudy, "Sun Settings")
        {
            OwnerViewId = owner.Id;
        }

        private SiteLocation Site => Document.SiteLocation;
        public double Latitude => Site.Latitude;
        public double Longitude => Site.Longitude;
        public double TimeZone => Site.TimeZone;
        public string ProjectLocationName => Site.PlaceName;

        public SunAndShadowType SunAndShadowType { get => m_type; set => Set(ref m_type, value); }
        /// <summary>Date and time of the study (kind Utc, as the host hands them out).</summary>
        public DateTime StartDateAndTime { get => m_start; set => Set(ref m_start, Utc(value)); }
        public DateTime EndDateAndTime { get => m_end; set => Set(ref m_end, Utc(value)); }
        private static DateTime Utc(DateTime t) => t.Kind == DateTimeKind.Local ? t.ToUniversalTime() : DateTime.SpecifyKind(t, DateTimeKind.Utc);
        public bool SunriseToSunset { get => m_sunriseToSunset; set => Set(ref m_sunriseToSunset, value); }
        public bool UsesDST { get => m_dst; set => Set(ref m_dst, value); }

        private void Set<T>(ref T field, T value)
        {
            var snapshot = (SunAndShadowSettings)MemberwiseClone();
            Document.Change(this, () => { m_type = snapshot.m_type; m_start = snapshot.m_start; m_end = snapshot.m_end; m_sunriseToSunset = snapshot.m_sunriseToSunset; m_dst = snapshot.m_dst; });
            field = value;
        }
    }

    public class ProjectInfo : Element
    {
        internal ProjectInfo(Document doc) : base(doc, BuiltInCategory.OST_ProjectInformation, "Project Information") { }
    }

    public class SiteLocation : Element
    {
        private double m_lat, m_lon, m_tz;
        internal SiteLocation(Document doc) : base(doc, null, "Site") { }

        /// <summary>Radians.</summary>
        public double Latitude { get => m_lat; set { var o = m_lat; Document.Change(this, () => m_lat = o); m_lat = value; } }
        /// <summary>Radians.</summary>
        public double Longitude { get => m_lon; set { var o = m_lon; Document.Change(this, () => m_lon = o); m_lon = value; } }
        /// <summary>Hours from UTC.</summary>
        public double TimeZone { get => m_tz; set { var o = m_tz; Document.Change(this, () => m_tz = o); m_tz = value; } }
        public string PlaceName { get; internal set; } = "";
        /// <summary>"&lt;station id&gt;_&lt;year&gt;", e.g. "724940_2010". Set by the host with the location the user
        /// picks (a hook for the host program and tests).</summary>
        public string WeatherStationName { get => m_station; set { var o = m_station; Document.Change(this, () => m_station = o); m_station = value; } }
        private string m_station = "";
    }

    public class ProjectLocation : Element
    {
        internal ProjectLocation(Document doc) : base(doc, null, "Internal") { }
        internal double Angle;
        /// <summary>
        /// The point argument is ignored here: east-west, north-south and elevation are always zero
        /// and only the stored angle is returned, whereas the host gives the shared coordinates of
        /// the point passed in.
        /// </summary>
        public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(0, 0, 0, Angle);
    }

    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }
        public double EastWest { get; }
        public double NorthSouth { get; }
        public double Elevation { get; }
        /// <summary>Angle from project north to true north, radians.</summary>
        public double Angle { get; }
    }

    public class Location { }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) { Point = point; }
        public XYZ Point { get; }
    }

    public class HostObject : Element
    {
        internal HostObject(Document doc, BuiltInCategory category, string name) : base(doc, category, name) { }
    }

    public class RoofBase : HostObject
    {
        internal RoofBase(Document doc, string name) : base(doc, BuiltInCategory.OST_Roofs, name) { }
    }

    public static class HostObjectUtils
    {
        /// <summary>References to the faces of the host object that look up (normal with a positive Z).</summary>
        public static IList<Reference> GetTopFaces(HostObject hostObject)
        {
            var result = new List<Reference>();
            if (hostObject.m_boxMin == null) return result;
            foreach (Face f in hostObject.GetSolid().Faces)
                if (f.ComputeNormal(new UV(0, 0)).Z > 1e-9) result.Add(f.Reference);
            return result;
        }
    }

    public class Family : Element
    {
        internal Family(Document doc, string name) : base(doc, null, name) { }
        public bool IsInPlace { get; internal set; }
    }

    public class FamilySymbol : ElementType
    {
        internal FamilySymbol(Document doc, Family family, BuiltInCategory category) : base(doc, category, family.Name) { Family = family; }
        public Family Family { get; }
    }

    public class FamilyInstance : Element
    {
        internal FamilyInstance(Document doc, FamilySymbol symbol, string name) : base(doc, symbol.Category.BuiltInCategory, name) { Symbol = symbol; }
        public FamilySymbol Symbol { get; }
    }

    public class Panel : FamilyInstance
    {
        internal Panel(Document doc, FamilySymbol symbol, string name) : base(doc, symbol, name) { }
    }

    public class GenericForm : Element
    {
        internal GenericForm(Document doc, string name) : base(doc, BuiltInCategory.OST_Mass, name) { }
    }

    public class Form : GenericForm
    {
        internal Form(Document doc, string name) : base(doc, name) { }
    }

    public struct GridNode
    {
        public GridNode(int uIndex, int vIndex) { UIndex = uIndex; VIndex = vIndex; }
        public int UIndex { get; set; }
        public int VIndex { get; set; }
    }

    /// <summary>The model file has no divided surfaces, so no form carries one.</summary>
    public class DividedSurface : Element
    {
        private DividedSurface(Document doc) : base(doc, null, "") { }
        public static IList<Reference> GetReferencesWithDividedSurfaces(Element element) => new List<Reference>();
        public static DividedSurface GetDividedSurfaceForReference(Document document, Reference reference) => null;
        public int NumberOfUGridlines => 0;
        public int NumberOfVGridlines => 0;
        public bool IsSeedNode(GridNode node) => false;
        public FamilyInstance GetTileFamilyInstance(GridNode node, int tileIndex) => null;
    }

    public class FamilyParameter
    {
        internal FamilyParameter(Definition def, bool isInstance) { Definition = def; IsInstance = isInstance; }
        public Definition Definition { get; }
        public bool IsInstance { get; internal set; }
        internal object Value;
    }

    public class FamilyType { internal FamilyType(string name) { Name = name; } public string Name { get; } }

    public class FamilyTypeSet : IEnumerable
    {
        internal readonly List<FamilyType> m_types = new List<FamilyType>();
        public int Size => m_types.Count;
        public IEnumerator GetEnumerator() => m_types.GetEnumerator();
    }

    /// <summary>The parameters and types of a family document.</summary>
    public class FamilyManager
    {
        private readonly List<FamilyParameter> m_params = new List<FamilyParameter>();
        private readonly Dictionary<Parameter, FamilyParameter> m_assoc = new Dictionary<Parameter, FamilyParameter>();
        public FamilyTypeSet Types { get; } = new FamilyTypeSet();
        public FamilyParameter get_Parameter(string name) => m_params.FirstOrDefault(p => p.Definition.Name == name);
        public FamilyParameter AddParameter(string name, ForgeTypeId groupTypeId, ForgeTypeId specTypeId, bool isInstance)
        {
            // Every spec other than text gives a double parameter in this stub; the host derives
            // the storage type from the spec, so an integer or Yes/No spec gives an integer
            // parameter.
            var st = specTypeId == SpecTypeId.String.Text ? StorageType.String : StorageType.Double;
            var p = new FamilyParameter(new InternalDefinition(name, groupTypeId, st), isInstance);
            m_params.Add(p);
            return p;
        }
        /// <summary>
        /// A name that an existing type already has is accepted here and adds a second type, and
        /// the new type does not become the current type; the host refuses a duplicate name and
        /// makes a new type current.
        /// </summary>
        public FamilyType NewType(string typeName) { var t = new FamilyType(typeName); Types.m_types.Add(t); return t; }
        public void AssociateElementParameterToFamilyParameter(Parameter elementParameter, FamilyParameter familyParameter) => m_assoc[elementParameter] = familyParameter;
        /// <summary>
        /// Each family parameter holds one value here, shared by all family types; the host sets
        /// the value for the current family type only.
        /// </summary>
        public void Set(FamilyParameter familyParameter, double value) => familyParameter.Value = value;
        public void Set(FamilyParameter familyParameter, string value) => familyParameter.Value = value;
        public void MakeInstance(FamilyParameter familyParameter) => familyParameter.IsInstance = true;
    }
}
