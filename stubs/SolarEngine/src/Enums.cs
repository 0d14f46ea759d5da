// Replacement of the solar engine, written from the add-in's calls (call sites, comments, names):
// the engine's enums, its small value types and anchors for the two namespaces the add-in imports.

namespace Autodesk.Ecotect.EcotectAPI
{
    /// <summary>How calculateInsolation tests the sun: the fast methods (METHOD_PROXY,
    /// NGSiliconWithLimits) look the sun up in the point's shading mask; the others cast an exact ray
    /// towards the sun for each hour.</summary>
    public enum EnumCalculationMethod
    {
        METHOD_PROXY,
        METHOD_RAYCAST,
        PRECISE,
        NGSilicon,
        NGSiliconWithLimits,
    }

    /// <summary>Values of a calculation point, each a distinct number 0..5 so that a measurement
    /// index is the position in Enum.GetValues. CUMULATIVE, Insolation and NGAccumPeakIrradiation
    /// give the total in Wh/m2; PEAK the largest hourly value (Wh/m2 in one hour); AVERAGE the total
    /// over the hours with the sun above the horizon (Wh/m2 per hour); kValue the total in kWh/m2.</summary>
    public enum EnumResultAccumulator
    {
        CUMULATIVE,
        PEAK,
        AVERAGE,
        Insolation,
        NGAccumPeakIrradiation,
        kValue,
    }

    /// <summary>Result of loading a weather file. LOADED_WEATHER_OK and Success are the same state.</summary>
    public enum EnumResultLoadWeatherData
    {
        LOADED_WEATHER_OK = 0,
        Success = LOADED_WEATHER_OK,
        FileNotFound = 1,
        InvalidFormat = 2,
    }

    /// <summary>A point or direction, in the host's model units (feet) and axes (Z up).</summary>
    public class Point3D
    {
        public Point3D(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; }
        public float Y { get; }
        public float Z { get; }
    }
}

namespace Autodesk.Ecotect.EcotectAPI.ATF
{
    // The add-in imports this namespace but uses none of its types.
    internal static class NamespaceAnchor { }
}

namespace Autodesk.Ecotect.ClimateData
{
    // The add-in imports this namespace but uses none of its types.
    internal static class NamespaceAnchor { }
}
