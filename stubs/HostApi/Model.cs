// Stand-in for the host program: reads the plain XML model file a user gives (the host's own file format is not
// rebuilt). Angles in degrees in the file, radians in the API; lengths in feet.
//
// <Model title=".." family="false" units="Metric|Imperial">
//   <Site latitude="deg" longitude="deg" timeZone="hours" place=".." weatherStation="id_year" angle="deg to true north"/>
//   <View3D name=".." sun="MultiDay|SingleDay|Lighting|Still" start="2010-01-01T08:00:00Z" end="2010-12-31T18:00:00Z"
//           sunriseToSunset="false" dst="false" perspective="false" template="false"
//           visualStyle="Wireframe|HiddenLine|Shaded|ShadedWithEdges|Realistic|ConsistentColors" hidden="Mass,Roofs" active="true"/>
//   <View name=".." type="FloorPlan|CeilingPlan|Elevation|Section" active="false"/>
//   <Mass id=".." name=".." x y z dx dy dz/>      (a box from (x,y,z) of size dx·dy·dz; id optional)
//   <Roof id=".." name=".." x y z dx dy dz/>
//   <Pick ids="id id:face name .."/>            (what the user picks: whole elements or one face, see Solid.Box)
//   <Answer result="CommandLink1"/>             (queued task dialog answers, in order)
// </Model>
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Autodesk.Revit
{
    public static class ModelFile
    {
        private static readonly string[] s_styles = { "", "Wireframe", "HiddenLine", "Shaded", "ShadedWithEdges", "", "Realistic", "ConsistentColors" };

        public static Document Load(Autodesk.Revit.ApplicationServices.Application app, string path)
        {
            var root = XDocument.Load(path).Root;
            if (root?.Name != "Model") throw new FormatException(path + ": the root element must be <Model>.");
            var doc = new Document(app, Str(root, "title", System.IO.Path.GetFileNameWithoutExtension(path)), Bool(root, "family")) { PathName = System.IO.Path.GetFullPath(path) };
            doc.m_loading = true;
            try
            {
                doc.DisplayUnitSystem = Str(root, "units", "Metric").Equals("Imperial", StringComparison.OrdinalIgnoreCase) ? DisplayUnit.IMPERIAL : DisplayUnit.METRIC;
                View active = null, first = null;
                foreach (var x in root.Elements())
                {
                    switch (x.Name.LocalName)
                    {
                        case "Site":
                            var site = doc.SiteLocation ?? throw new FormatException("A family document has no site.");
                            site.Latitude = Num(x, "latitude") * Math.PI / 180;
                            site.Longitude = Num(x, "longitude") * Math.PI / 180;
                            site.TimeZone = Num(x, "timeZone");
                            site.PlaceName = Str(x, "place", "");
                            site.WeatherStationName = Str(x, "weatherStation", "");
                            doc.ActiveProjectLocation.Angle = Num(x, "angle") * Math.PI / 180;
                            break;
                        case "View3D":
                        case "View":
                            var view = x.Name == "View3D" ? ReadView3D(doc, x)
                                : doc.AddElement(new View(doc, Str(x, "name", "View"), (ViewType)Enum.Parse(typeof(ViewType), Str(x, "type", "FloorPlan"))));
                            view.IsTemplate = Bool(x, "template");
                            foreach (var cat in Str(x, "hidden", "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                                view.m_hiddenCategories.Add(new ElementId((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), "OST_" + cat)));
                            first = first ?? view;
                            if (Bool(x, "active") || active == null && view is View3D && !view.IsTemplate) active = view;
                            break;
                        case "Mass":
                            doc.AddMass(Str(x, "name", "Mass"), Min(x), Max(x), Id(x));
                            break;
                        case "Roof":
                            doc.AddRoof(Str(x, "name", "Roof"), Min(x), Max(x), Id(x));
                            break;
                        case "Pick":
                            foreach (var token in Str(x, "ids", "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                var parts = token.Split(':');
                                var e = long.TryParse(parts[0], out var n) ? doc.GetElement(new ElementId(n))
                                    : doc.Elements.FirstOrDefault(el => el.m_boxMin != null && el.Name == parts[0]);
                                if (e == null) throw new FormatException("Pick: no element " + parts[0] + ".");
                                doc.Picks.Add(e.Id + (parts.Length > 1 ? ":" + parts[1] : ""));
                            }
                            break;
                        case "Answer":
                            TaskDialog.QueueAnswer((TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), Str(x, "result", "Close")));
                            break;
                        default:
                            throw new FormatException("Unknown model element <" + x.Name + ">.");
                    }
                }
                doc.ActiveView = active ?? first;
            }
            finally { doc.m_loading = false; }
            return doc;
        }

        private static View3D ReadView3D(Document doc, XElement x)
        {
            var view = doc.AddElement(new View3D(doc, Str(x, "name", "{3D}")) { IsPerspective = Bool(x, "perspective") });
            int style = Array.IndexOf(s_styles, Str(x, "visualStyle", "Shaded"));
            if (style < 1) throw new FormatException("Unknown visualStyle " + Str(x, "visualStyle", "") + ".");
            view.AddParameter(new InternalDefinition("Visual Style", GroupTypeId.Graphics, StorageType.Integer), style);
            view.AddParameter(new InternalDefinition("Analysis Display Style", GroupTypeId.Graphics, StorageType.ElementId), ElementId.InvalidElementId, BuiltInParameter.MODEL_GRAPHICS_STYLE);
            var sun = doc.AddElement(new SunAndShadowSettings(doc, view));
            view.SunAndShadowSettings = sun;
            var type = Str(x, "sun", "Still");
            sun.SunAndShadowType = type == "MultiDay" ? SunAndShadowType.MultiDayStudy : type == "SingleDay" ? SunAndShadowType.OneDayStudy
                : type == "Lighting" ? SunAndShadowType.Lighting : type == "Still" ? SunAndShadowType.StillImage : throw new FormatException("Unknown sun " + type + ".");
            sun.StartDateAndTime = Date(x, "start", new DateTime(2010, 1, 1, 8, 0, 0));
            sun.EndDateAndTime = Date(x, "end", sun.StartDateAndTime);
            sun.SunriseToSunset = Bool(x, "sunriseToSunset");
            sun.UsesDST = Bool(x, "dst");
            return view;
        }

        private static XYZ Min(XElement x) => new XYZ(Num(x, "x"), Num(x, "y"), Num(x, "z"));
        private static XYZ Max(XElement x)
        {
            if (Num(x, "dx") <= 0 || Num(x, "dy") <= 0 || Num(x, "dz") <= 0) throw new FormatException((string)x.Attribute("name") + ": dx, dy and dz must be positive.");
            return Min(x) + new XYZ(Num(x, "dx"), Num(x, "dy"), Num(x, "dz"));
        }

        private static long? Id(XElement x) => x.Attribute("id") is XAttribute a ? long.Parse(a.Value, CultureInfo.InvariantCulture) : (long?)null;
        private static string Str(XElement x, string name, string fallback) => (string)x.Attribute(name) ?? fallback;
        private static bool Bool(XElement x, string name) => bool.TryParse((string)x.Attribute(name), out var b) && b;
        private static double Num(XElement x, string name) => double.Parse((string)x.Attribute(name) ?? "0", CultureInfo.InvariantCulture);
        private static DateTime Date(XElement x, string name, DateTime fallback) =>
            x.Attribute(name) == null ? fallback : DateTime.Parse((string)x.Attribute(name), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
}
