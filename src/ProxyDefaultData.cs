/*
 * Holds default settings for a proxy object: two file names, a uniform or per-axis scale choice,
 * per-axis scales and rotations, and an integer scale setting. Each value sits in a private field
 * behind a plain get/set property, and the [Serializable] attribute lets binary serialization
 * store and restore those fields.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace OctaneRenderPlugin
{
    /// <summary>
    /// Binary serialization writes the private field names, so renaming a field can stop data
    /// stored under the old name from reading back.
    /// </summary>
    [Serializable]
    public class ProxyDefaultData
    {
        /// <summary>
        /// Starts as an empty string, so a fresh instance returns a non-null file name.
        /// </summary>
        private string objFilename = "";
        public string ObjFilename { get { return objFilename; } set { objFilename = value; } }

        private string csvFilename = "";
        public string CsvFilename { get { return csvFilename; } set { csvFilename = value; } }

        /// <summary>
        /// Defaults to true; the property only stores the flag and does not keep Scale and the
        /// per-axis values in step.
        /// </summary>
        private bool scaleAllAxis = true;
        public bool ScaleAllAxis { get { return scaleAllAxis; } set { scaleAllAxis = value; } }

        /// <summary>
        /// Every scale starts at 1, and no setter checks its range, so zero or negative values are
        /// stored as given.
        /// </summary>
        private double scale = 1;
        public double Scale { get { return scale; } set { scale = value; } }

        private double xScale = 1;
        public double XScale { get { return xScale; } set { xScale = value; } }

        private double yScale = 1;
        public double YScale { get { return yScale; } set { yScale = value; } }

        private double zScale = 1;
        public double ZScale { get { return zScale; } set { zScale = value; } }

        private double xRotation = 1;
        public double XRotation { get { return xRotation; } set { xRotation = value; } }

        private double yRotation = 1;
        public double YRotation { get { return yRotation; } set { yRotation = value; } }

        private double zRotation = 1;
        public double ZRotation { get { return zRotation; } set { zRotation = value; } }

        private int octaneScale = 4;
        public int OctaneScale { get { return octaneScale; } set { octaneScale = value; } }
    }
}
