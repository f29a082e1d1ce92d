// Stand-in for the chart control (System.Windows.Forms.DataVisualization.Charting): Mono's copy
// of that assembly is an empty shell and no registry here serves the control. Only the types and
// members that the program calls are here. This file holds the chart's elements and collections;
// Chart.cs lays them out, paints them and hit-tests them.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, Line, Spline }
    public enum MarkerStyle { None, Circle, Star4 }
    public enum ChartImageAlignmentStyle { TopLeft, Center }
    public enum ChartImageWrapMode { Tile, Scaled }
    public enum AxisEnabled { Auto, True, False }
    public enum ChartDashStyle { NotSet, Solid }
    public enum ChartElementType { Nothing, DataPoint }
    public enum LegendImageStyle { Rectangle, Line }
    public enum LegendCellType { Text, SeriesSymbol }
    public enum Docking { Right, Bottom }
    public enum TextOrientation { Horizontal, Rotated90, Rotated270 }

    /// <summary>
    /// Base of every element: a change to a property repaints the chart that holds the element.
    /// </summary>
    public abstract class ChartElement
    {
        internal ChartElement Parent;
        internal Chart Root;

        internal Chart Chart => Root ?? Parent?.Chart;

        protected void Set<T>(ref T field, T value)
        {
            field = value;
            Chart?.Invalidate();
        }
    }

    public abstract class ChartNamedElement : ChartElement
    {
        private string name = "";
        public string Name { get => name; set => Set(ref name, value); }
    }

    /// <summary>
    /// A collection whose changes repaint the chart; named elements can be found by name.
    /// </summary>
    public class ChartElementCollection<T> : Collection<T> where T : ChartElement
    {
        private readonly ChartElement owner;
        internal Chart Root;

        internal ChartElementCollection(Chart root, ChartElement owner = null)
        {
            Root = root;
            this.owner = owner;
        }

        private Chart Chart => Root ?? owner?.Chart;

        public T this[string name] => this.FirstOrDefault(e => (e as ChartNamedElement)?.Name == name)
            ?? throw new ArgumentException("No element named '" + name + "'.");

        public int IndexOf(string name)
        {
            for (int i = 0; i < Count; i++)
                if ((this[i] as ChartNamedElement)?.Name == name) return i;
            return -1;
        }

        /// <summary>
        /// Elements with the same name can be added here, whereas the library's named collections
        /// throw ArgumentException on a duplicate name.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            if (owner != null) item.Parent = owner; else item.Root = Root;
            base.InsertItem(index, item);
            Chart?.Invalidate();
        }

        protected override void SetItem(int index, T item)
        {
            if (owner != null) item.Parent = owner; else item.Root = Root;
            base.SetItem(index, item);
            Chart?.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Chart?.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Chart?.Invalidate();
        }
    }

    /// <summary>
    /// A rectangle in percent: of the chart for an area or a title, of the area for the inner plot.
    /// While Auto it reports the default layout, which is the one painted.
    /// </summary>
    public class ElementPosition : ChartElement
    {
        private readonly RectangleF defaults;
        private RectangleF rect;
        private bool auto = true;

        internal ElementPosition(ChartElement owner, RectangleF defaults)
        {
            Parent = owner;
            this.defaults = defaults;
            rect = defaults;
        }

        public bool Auto
        {
            get => auto;
            set { Set(ref auto, value); if (value) rect = defaults; }
        }

        public float X { get => rect.X; set { rect.X = value; Set(ref auto, false); } }
        public float Y { get => rect.Y; set { rect.Y = value; Set(ref auto, false); } }
        public float Width { get => rect.Width; set { rect.Width = value; Set(ref auto, false); } }
        public float Height { get => rect.Height; set { rect.Height = value; Set(ref auto, false); } }

        /// <summary>The rectangle in pixels within the given pixel rectangle.</summary>
        internal RectangleF Within(RectangleF outer) => new RectangleF(
            outer.X + outer.Width * rect.X / 100f, outer.Y + outer.Height * rect.Y / 100f,
            outer.Width * rect.Width / 100f, outer.Height * rect.Height / 100f);
    }

    public class ChartArea : ChartNamedElement
    {
        private string backImage = "";
        private Color backColor = Color.Empty, borderColor = Color.Black;
        private int borderWidth = 1;
        private ChartDashStyle borderDashStyle = ChartDashStyle.NotSet;
        private ChartImageAlignmentStyle backImageAlignment = ChartImageAlignmentStyle.TopLeft;
        private ChartImageWrapMode backImageWrapMode = ChartImageWrapMode.Tile;

        public ChartArea()
        {
            // The default layout leaves the right and the bottom of the chart to the legends.
            Position = new ElementPosition(this, new RectangleF(0, 0, 88, 92));
            InnerPlotPosition = new ElementPosition(this, new RectangleF(8.5f, 6, 88, 86));
            AxisX = new Axis(this, true, false);
            AxisY = new Axis(this, false, false);
            AxisX2 = new Axis(this, true, true);
            AxisY2 = new Axis(this, false, true);
        }

        public ChartArea(string name) : this() { Name = name; }

        public ElementPosition Position { get; }
        public ElementPosition InnerPlotPosition { get; }
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Axis AxisX2 { get; }
        public Axis AxisY2 { get; }

        public string BackImage { get => backImage; set => Set(ref backImage, value); }
        public ChartImageAlignmentStyle BackImageAlignment { get => backImageAlignment; set => Set(ref backImageAlignment, value); }
        public ChartImageWrapMode BackImageWrapMode { get => backImageWrapMode; set => Set(ref backImageWrapMode, value); }
        public Color BackColor { get => backColor; set => Set(ref backColor, value); }
        public Color BorderColor { get => borderColor; set => Set(ref borderColor, value); }
        public int BorderWidth { get => borderWidth; set => Set(ref borderWidth, value); }
        public ChartDashStyle BorderDashStyle { get => borderDashStyle; set => Set(ref borderDashStyle, value); }

        /// <summary>Axis limits are applied as they are set; this only repaints.</summary>
        public void RecalculateAxesScale() => Chart?.Invalidate();

        /// <summary>The inner plot in chart pixels.</summary>
        internal RectangleF PlotRectangle
        {
            get
            {
                Chart chart = Chart;
                if (chart == null) return RectangleF.Empty;
                return InnerPlotPosition.Within(Position.Within(new RectangleF(0, 0, chart.Width, chart.Height)));
            }
        }
    }

    public class Axis : ChartElement
    {
        internal readonly bool Horizontal, Secondary;
        private double minimum = double.NaN, maximum = double.NaN, interval = double.NaN;
        private bool isReversed;
        private AxisEnabled enabled = AxisEnabled.Auto;
        private int lineWidth = 1;

        internal Axis(ChartArea area, bool horizontal, bool secondary)
        {
            Parent = area;
            Horizontal = horizontal;
            Secondary = secondary;
            LabelStyle = new LabelStyle { Parent = this };
            MajorGrid = new Grid { Parent = this };
            MajorTickMark = new TickMark { Parent = this };
            StripLines = new ChartElementCollection<StripLine>(null, this);
        }

        public double Minimum { get => minimum; set => Set(ref minimum, value); }
        public double Maximum { get => maximum; set => Set(ref maximum, value); }
        public double Interval { get => interval; set => Set(ref interval, value); }
        public bool IsReversed { get => isReversed; set => Set(ref isReversed, value); }
        public AxisEnabled Enabled { get => enabled; set => Set(ref enabled, value); }
        public int LineWidth { get => lineWidth; set => Set(ref lineWidth, value); }
        public LabelStyle LabelStyle { get; }
        public Grid MajorGrid { get; }
        public TickMark MajorTickMark { get; }
        public ChartElementCollection<StripLine> StripLines { get; }

        internal bool Visible => enabled == AxisEnabled.True || (enabled == AxisEnabled.Auto && !Secondary);

        /// <summary>
        /// The axis range: Minimum and Maximum where set, else the range of the area's points.
        /// </summary>
        internal void Range(out double min, out double max)
        {
            min = minimum;
            max = maximum;
            if (double.IsNaN(min) || double.IsNaN(max))
            {
                // Unset limits come from the points of every series in the chart, whichever area
                // they belong to, with no padding or rounding, whereas the library scales each
                // axis from the series plotted on it and extends the range to rounded values.
                var values = Chart?.Series.SelectMany(s => s.Points).Select(p => Horizontal ? p.XValue : p.YValues[0]).ToList();
                if (double.IsNaN(min)) min = values != null && values.Count > 0 ? values.Min() : 0;
                if (double.IsNaN(max)) max = values != null && values.Count > 0 ? values.Max() : 100;
                if (max <= min) max = min + 1;
            }
        }

        /// <summary>
        /// Maps a value onto the inner plot: Minimum to the left (bottom for Y), Maximum to the
        /// right (top for Y), the other way round when IsReversed.
        /// </summary>
        public double ValueToPixelPosition(double value)
        {
            RectangleF plot = ((ChartArea)Parent).PlotRectangle;
            Range(out double min, out double max);
            double share = (value - min) / (max - min);
            if (Horizontal)
                return isReversed ? plot.Right - share * plot.Width : plot.Left + share * plot.Width;
            return isReversed ? plot.Top + share * plot.Height : plot.Bottom - share * plot.Height;
        }
    }

    public class LabelStyle : ChartElement
    {
        private string format = "";
        private Font font = new Font("Microsoft Sans Serif", 8F);
        private Color foreColor = Color.Black;
        private bool enabled = true;

        public string Format { get => format; set => Set(ref format, value); }
        public Font Font { get => font; set => Set(ref font, value); }
        public Color ForeColor { get => foreColor; set => Set(ref foreColor, value); }
        public bool Enabled { get => enabled; set => Set(ref enabled, value); }

        /// <summary>
        /// The label of a tick. The value is first rounded to the seven digits that a float
        /// interval carries, so that 92 + 10 x 15.1 reads 243.
        /// </summary>
        internal string Text(double value)
        {
            value = double.Parse(value.ToString("G7", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return string.IsNullOrEmpty(format) ? value.ToString()
                : format.Contains("{") ? string.Format(format, value) : value.ToString(format);
        }
    }

    public class Grid : ChartElement
    {
        private bool enabled = true;
        private Color lineColor = Color.Black;

        public bool Enabled { get => enabled; set => Set(ref enabled, value); }
        public Color LineColor { get => lineColor; set => Set(ref lineColor, value); }
    }

    public class TickMark : Grid { }

    public class StripLine : ChartElement
    {
        private double intervalOffset, interval, stripWidth;
        private Color borderColor = Color.Empty;
        private int borderWidth = 1;

        public double IntervalOffset { get => intervalOffset; set => Set(ref intervalOffset, value); }
        public double Interval { get => interval; set => Set(ref interval, value); }
        public double StripWidth { get => stripWidth; set => Set(ref stripWidth, value); }
        public Color BorderColor { get => borderColor; set => Set(ref borderColor, value); }
        public int BorderWidth { get => borderWidth; set => Set(ref borderWidth, value); }
    }

    public class Series : ChartNamedElement
    {
        private SeriesChartType chartType = SeriesChartType.Line;
        private string chartArea = "", legend = "";
        private Color color = Color.Empty, markerColor = Color.Empty, markerBorderColor = Color.Empty;
        private int borderWidth = 1, markerSize = 5, markerBorderWidth = 1;
        private MarkerStyle markerStyle = MarkerStyle.None;
        private bool isVisibleInLegend = true;

        public Series() { Points = new DataPointCollection(this); }
        public Series(string name) : this() { Name = name; }

        public DataPointCollection Points { get; }
        public SeriesChartType ChartType { get => chartType; set => Set(ref chartType, value); }
        public string ChartArea { get => chartArea; set => Set(ref chartArea, value); }
        public string Legend { get => legend; set => Set(ref legend, value); }
        public Color Color { get => color; set => Set(ref color, value); }
        public int BorderWidth { get => borderWidth; set => Set(ref borderWidth, value); }
        public MarkerStyle MarkerStyle { get => markerStyle; set => Set(ref markerStyle, value); }
        public int MarkerSize { get => markerSize; set => Set(ref markerSize, value); }
        public Color MarkerColor { get => markerColor; set => Set(ref markerColor, value); }
        public Color MarkerBorderColor { get => markerBorderColor; set => Set(ref markerBorderColor, value); }
        public int MarkerBorderWidth { get => markerBorderWidth; set => Set(ref markerBorderWidth, value); }
        public bool IsVisibleInLegend { get => isVisibleInLegend; set => Set(ref isVisibleInLegend, value); }
    }

    public class DataPointCollection : ChartElementCollection<DataPoint>
    {
        internal DataPointCollection(Series series) : base(null, series) { }

        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }
    }

    public class DataPoint : ChartElement
    {
        private double xValue;

        public DataPoint(double xValue, double yValue)
        {
            this.xValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get => xValue; set => Set(ref xValue, value); }
        public double[] YValues { get; set; }
    }

    public class Legend : ChartNamedElement
    {
        private StringAlignment alignment = StringAlignment.Near;
        private Font font = new Font("Microsoft Sans Serif", 8F);
        private bool isTextAutoFit = true;
        private Docking docking = Docking.Right;

        public Legend() { CustomItems = new ChartElementCollection<LegendItem>(null, this); }
        public Legend(string name) : this() { Name = name; }

        public StringAlignment Alignment { get => alignment; set => Set(ref alignment, value); }
        public Font Font { get => font; set => Set(ref font, value); }
        /// <summary>
        /// Stored only: legend text is never shrunk here, whereas the library scales the text down
        /// to fit when this is true.
        /// </summary>
        public bool IsTextAutoFit { get => isTextAutoFit; set => Set(ref isTextAutoFit, value); }
        public Docking Docking { get => docking; set => Set(ref docking, value); }
        public ChartElementCollection<LegendItem> CustomItems { get; }
    }

    public class LegendItem : ChartNamedElement
    {
        private Color color = Color.Empty;
        private LegendImageStyle imageStyle = LegendImageStyle.Rectangle;
        private int borderWidth = 1;
        private string image = "";

        public LegendItem() { Cells = new ChartElementCollection<LegendCell>(null, this); }

        public Color Color { get => color; set => Set(ref color, value); }
        public LegendImageStyle ImageStyle { get => imageStyle; set => Set(ref imageStyle, value); }
        public int BorderWidth { get => borderWidth; set => Set(ref borderWidth, value); }
        /// <summary>Name of an image in the chart's Images, shown by a SeriesSymbol cell.</summary>
        public string Image { get => image; set => Set(ref image, value); }
        public ChartElementCollection<LegendCell> Cells { get; }
    }

    public class LegendCell : ChartElement
    {
        private Size seriesSymbolSize = new Size(200, 70);
        private Margins margins = new Margins(0, 0, 15, 15);

        public LegendCell(LegendCellType cellType, string text, ContentAlignment alignment)
        {
            CellType = cellType;
            Text = text;
            Alignment = alignment;
        }

        public LegendCellType CellType { get; }
        public string Text { get; }
        public ContentAlignment Alignment { get; }
        /// <summary>Width and height of the symbol in percent of the legend font's height.</summary>
        public Size SeriesSymbolSize { get => seriesSymbolSize; set => Set(ref seriesSymbolSize, value); }
        public Margins Margins { get => margins; set => Set(ref margins, value); }
    }

    /// <summary>Space around a legend cell, in percent of the legend font's height.</summary>
    public class Margins
    {
        public Margins(int top, int bottom, int left, int right)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }

        public int Top { get; }
        public int Bottom { get; }
        public int Left { get; }
        public int Right { get; }
    }

    public class Title : ChartNamedElement
    {
        private string text = "";
        private Font font = new Font("Microsoft Sans Serif", 8F);
        private Color foreColor = Color.Black, backColor = Color.Empty;
        private TextOrientation textOrientation = TextOrientation.Horizontal;

        public Title() { Position = new ElementPosition(this, RectangleF.Empty); }

        public string Text { get => text; set => Set(ref text, value); }
        public Font Font { get => font; set => Set(ref font, value); }
        public Color ForeColor { get => foreColor; set => Set(ref foreColor, value); }
        public Color BackColor { get => backColor; set => Set(ref backColor, value); }
        public TextOrientation TextOrientation { get => textOrientation; set => Set(ref textOrientation, value); }
        /// <summary>While Auto the title sits at the top centre; else X and Y place its corner.</summary>
        public ElementPosition Position { get; }
    }

    public class NamedImage : ChartNamedElement
    {
        public NamedImage(string name, Image image)
        {
            Name = name;
            Image = image;
        }

        public Image Image { get; set; }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; }
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; } = -1;
    }

    public class ChartGraphics
    {
        internal ChartGraphics(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; }
    }

    public class ChartPaintEventArgs : EventArgs
    {
        internal ChartPaintEventArgs(Chart chart, object chartElement, ChartGraphics chartGraphics)
        {
            Chart = chart;
            ChartElement = chartElement;
            ChartGraphics = chartGraphics;
        }

        public Chart Chart { get; }
        public object ChartElement { get; }
        public ChartGraphics ChartGraphics { get; }
    }
}
