/*
 * Data model for interpreted lines: a Horizon or a Fault owns a list of Segments, and each Segment
 * holds X and Y coordinate lists for its picked points together with the chart Series used to draw
 * it. Horizons also carry fill settings describing how the band below them is painted.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace My_Project
{
    // Segment class
    public class Segment
    {
        /// <summary>
        /// X and Y start as empty lists rather than null, so points can be added to a new Segment
        /// at once.
        /// </summary>
        public List<float> X { get; set; } = new List<float>();
        public List<float> Y { get; set; } = new List<float>();
        public string Name { get; set; }
        public Series ChartSeries { get; set; }
    }

    // Fill of the band below a horizon
    public enum HorizonFillStyle { None, Solid, Pattern }

    // Horizon class
    public class Horizon
    {
        public string Name { get; set; }
        public List<Segment> Segments { get; set; } = new List<Segment>();
        public Color Color { get; set; }

        // Fill properties
        public HorizonFillStyle FillStyle { get; set; }
        /// <summary>
        /// FillStyle defaults to None, the enum's first value, so these yellow and Cross defaults
        /// have no effect until a fill style is chosen.
        /// </summary>
        public Color FillColor { get; set; } = Color.Yellow;
        public HatchStyle HatchStyle { get; set; } = HatchStyle.Cross;
        public string PatternName { get; set; } = "";
    }

    // Fault class
    public class Fault
    {
        public string Name { get; set; }
        public List<Segment> Segments { get; set; } = new List<Segment>();
        public Color Color { get; set; }
    }
}
