/*
 * Declares four data-contract classes holding render, tone-map, sky-model and sensor-grid
 * settings, each with defaults set by field initializers. Every public field marked DataMember is
 * serialized under its field name, so renaming a field changes the serialized form. None of the
 * classes has methods or validation.
 */
using System;

namespace InsightRaaS
{
    /// <summary>
    /// DataContractSerializer does not run field initializers when it creates an object, so a
    /// member missing from the input comes back as null or 0, not as these defaults.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class Render
    {
        [System.Runtime.Serialization.DataMember]
        public String RenderQuality = "BEST";
        [System.Runtime.Serialization.DataMember]
        public String RenderCameraName = "UNK";
        [System.Runtime.Serialization.DataMember]
        public String RenderingType = "image";
        [System.Runtime.Serialization.DataMember]
        public String ExposureType = "advanced";

    }

    /// <summary>
    /// The float literals widen to double; each value here is exactly representable, so 8.0f
    /// becomes exactly 8.0.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ToneMap
    {
        [System.Runtime.Serialization.DataMember]
        public double exposure = 8.0f;
        [System.Runtime.Serialization.DataMember]
        public double highlights = 0.25f;
        [System.Runtime.Serialization.DataMember]
        public double midtones = 1.0f;
        [System.Runtime.Serialization.DataMember]
        public double shadows = 0.2;
        [System.Runtime.Serialization.DataMember]
        public double whitepoint = 6500.0f;
        [System.Runtime.Serialization.DataMember]
        public double saturation = 1.0f;
    }

    [System.Runtime.Serialization.DataContract]
    public class SkyModel
    {
        [System.Runtime.Serialization.DataMember]
        public string Type = "Perez";
        [System.Runtime.Serialization.DataMember]
        public double TBeta = 0.0836648206348;
        [System.Runtime.Serialization.DataMember]
        public double TAlpha = 1.3;
        [System.Runtime.Serialization.DataMember]
        public double DHI = 208.0;
        [System.Runtime.Serialization.DataMember]
        public double DNI = 784;
        [System.Runtime.Serialization.DataMember]
        public double GHI = 959;
        [System.Runtime.Serialization.DataMember]
        public double PWater = 1.3;
    }

    [System.Runtime.Serialization.DataContract]
    public class Sensor
    {
        /// <summary>
        /// Each corner is a string of three space-separated numbers. BottomLeft and BottomRight
        /// differ only in the first, and TopLeft only in the second, so the rectangle spans 31.3 -
        /// (-13.5) = 44.8 along the first axis and 11.7 - (-19.55) = 31.25 along the second, with
        /// the third fixed at 12.5.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Type = "Rectangle";
        [System.Runtime.Serialization.DataMember]
        public string BottomLeft = "-13.5 -19.55 12.5";
        [System.Runtime.Serialization.DataMember]
        public string BottomRight = "31.3 -19.55 12.5";
        [System.Runtime.Serialization.DataMember]
        public string TopLeft = "-13.5 11.7 12.5";
        /// <summary>
        /// GridWidth times GridHeight gives the point count: 500 × 500 = 250,000 by default.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int GridWidth = 500;
        [System.Runtime.Serialization.DataMember]
        public int GridHeight = 500;
    }
}
