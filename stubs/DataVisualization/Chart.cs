// Stand-in for the chart control (System.Windows.Forms.DataVisualization.Charting): Mono's copy
// of that assembly is an empty shell and no registry here serves the control. This is the control
// itself: it lays out its areas, legends and titles, paints them, raises PostPaint for each area
// and hit-tests the series' points and lines. Only what the program calls is here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        private const float TickLength = 5;

        public Chart()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            ChartAreas = new ChartElementCollection<ChartArea>(this);
            Series = new ChartElementCollection<Series>(this);
            Legends = new ChartElementCollection<Legend>(this);
            Titles = new ChartElementCollection<Title>(this);
            Images = new ChartElementCollection<NamedImage>(this);
        }

        public ChartElementCollection<ChartArea> ChartAreas { get; }
        public ChartElementCollection<Series> Series { get; }
        public ChartElementCollection<Legend> Legends { get; }
        public ChartElementCollection<Title> Titles { get; }
        public ChartElementCollection<NamedImage> Images { get; }
        public ChartImageAlignmentStyle BackImageAlignment { get; set; }
        public ChartImageWrapMode BackImageWrapMode { get; set; }

        /// <summary>Raised after each chart area is painted, with the area as ChartElement.</summary>
        public event EventHandler<ChartPaintEventArgs> PostPaint;

        public void BeginInit() { }
        public void EndInit() => Invalidate();

        private ChartArea AreaOf(Series series) => ChartAreas.FirstOrDefault(a => a.Name == series.ChartArea) ?? ChartAreas.FirstOrDefault();

        private PointF[] PixelsOf(Series series, ChartArea area) => series.Points.Select(p => new PointF(
            (float)area.AxisX.ValueToPixelPosition(p.XValue), (float)area.AxisY.ValueToPixelPosition(p.YValues[0]))).ToArray();

        /// <summary>
        /// A series' point within a few pixels, else a series' line passing within a few pixels,
        /// gives DataPoint with the series and the index of the (nearer) point; anything else
        /// gives Nothing. The series drawn last is tested first.
        /// </summary>
        public HitTestResult HitTest(int x, int y)
        {
            var at = new PointF(x, y);
            var series = Series.Where(s => AreaOf(s) != null).Reverse().ToList();
            foreach (Series s in series)
            {
                PointF[] pixels = PixelsOf(s, AreaOf(s));
                float reach = Math.Max(4, s.MarkerSize / 2f + 2);
                for (int i = 0; i < pixels.Length; i++)
                    if (Distance(at, pixels[i], pixels[i]) <= reach)
                        return new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = s, PointIndex = i };
            }
            foreach (Series s in series.Where(s => s.ChartType != SeriesChartType.Point))
            {
                PointF[] pixels = PixelsOf(s, AreaOf(s));
                float reach = Math.Max(4, s.BorderWidth / 2f + 2);
                for (int i = 0; i + 1 < pixels.Length; i++)
                    if (Distance(at, pixels[i], pixels[i + 1]) <= reach)
                    {
                        bool first = Distance(at, pixels[i], pixels[i]) <= Distance(at, pixels[i + 1], pixels[i + 1]);
                        return new HitTestResult { ChartElementType = ChartElementType.DataPoint, Series = s, PointIndex = first ? i : i + 1 };
                    }
            }
            // Anything but a point or a line gives Nothing in this stub, whereas the library's
            // HitTest also reports other elements such as axes, legends, titles and the plot area.
            return new HitTestResult { ChartElementType = ChartElementType.Nothing };
        }

        /// <summary>Distance from p to the line segment a-b.</summary>
        private static float Distance(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float length = dx * dx + dy * dy;
            float t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
            float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (ChartArea area in ChartAreas) PaintArea(e.Graphics, area);
            foreach (Legend legend in Legends) PaintLegend(e.Graphics, legend);
            foreach (Title title in Titles) PaintTitle(e.Graphics, title);
        }

        private void PaintArea(Graphics g, ChartArea area)
        {
            RectangleF plot = area.PlotRectangle;
            if (plot.Width <= 0 || plot.Height <= 0) return;

            if (area.BackColor.A > 0)
                using (Brush b = new SolidBrush(area.BackColor)) g.FillRectangle(b, plot);
            Image back = Images.FirstOrDefault(i => i.Name == area.BackImage)?.Image;
            // The back image is stretched over the plot whatever BackImageWrapMode says, whereas
            // in the library the default Tile mode repeats the image at its own size.
            if (back != null) g.DrawImage(back, plot);

            Region oldClip = g.Clip;
            g.SetClip(plot);
            foreach (Axis axis in new[] { area.AxisX, area.AxisY })
                foreach (StripLine strip in axis.StripLines) PaintStripLine(g, axis, strip, plot);
            foreach (Series s in Series.Where(s => AreaOf(s) == area)) PaintSeries(g, s, PixelsOf(s, area));
            g.Clip = oldClip;

            // Grid lines are never drawn here, even with MajorGrid.Enabled true, whereas the
            // library draws major grid lines by default.
            foreach (Axis axis in new[] { area.AxisX, area.AxisY, area.AxisX2, area.AxisY2 })
                if (axis.Visible) PaintAxis(g, axis, plot);
            if (area.BorderDashStyle != ChartDashStyle.NotSet && area.BorderWidth > 0)
                using (Pen p = new Pen(area.BorderColor, area.BorderWidth)) g.DrawRectangle(p, plot.X, plot.Y, plot.Width, plot.Height);

            // PostPaint is raised only for chart areas in this stub, whereas the library also
            // raises it for the chart and its other elements, passing each as ChartElement.
            PostPaint?.Invoke(this, new ChartPaintEventArgs(this, area, new ChartGraphics(g)));
        }

        /// <summary>One line at IntervalOffset, repeated every Interval when Interval is set.</summary>
        private void PaintStripLine(Graphics g, Axis axis, StripLine strip, RectangleF plot)
        {
            // Only the border line is drawn and StripWidth is ignored, whereas in the library a
            // strip line with a StripWidth fills a band of that width.
            axis.Range(out double min, out double max);
            using (Pen p = new Pen(strip.BorderColor, strip.BorderWidth))
                for (double v = strip.IntervalOffset; v <= max; v += strip.Interval)
                {
                    float at = (float)axis.ValueToPixelPosition(v);
                    if (axis.Horizontal) g.DrawLine(p, at, plot.Top, at, plot.Bottom);
                    else g.DrawLine(p, plot.Left, at, plot.Right, at);
                    if (strip.Interval <= 0) break;
                }
        }

        private static void PaintSeries(Graphics g, Series s, PointF[] pixels)
        {
            if (s.ChartType != SeriesChartType.Point && pixels.Length >= 2 && s.Color.A > 0)
                using (Pen p = new Pen(s.Color, s.BorderWidth))
                {
                    if (s.ChartType == SeriesChartType.Spline) g.DrawCurve(p, pixels);
                    else g.DrawLines(p, pixels);
                }

            MarkerStyle style = s.MarkerStyle == MarkerStyle.None && s.ChartType == SeriesChartType.Point ? MarkerStyle.Circle : s.MarkerStyle;
            if (style == MarkerStyle.None) return;
            Color fill = s.MarkerColor.IsEmpty ? s.Color : s.MarkerColor;
            float r = s.MarkerSize / 2f;
            foreach (PointF c in pixels)
            {
                PointF[] shape = style == MarkerStyle.Star4
                    ? Enumerable.Range(0, 8).Select(k => new PointF(
                        c.X + (float)Math.Cos(k * Math.PI / 4) * (k % 2 == 0 ? r : r / 3),
                        c.Y + (float)Math.Sin(k * Math.PI / 4) * (k % 2 == 0 ? r : r / 3))).ToArray()
                    : null;
                using (Brush b = new SolidBrush(fill))
                {
                    if (shape != null) g.FillPolygon(b, shape); else g.FillEllipse(b, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
                if (!s.MarkerBorderColor.IsEmpty && s.MarkerBorderWidth > 0)
                    using (Pen p = new Pen(s.MarkerBorderColor, s.MarkerBorderWidth))
                    {
                        if (shape != null) g.DrawPolygon(p, shape); else g.DrawEllipse(p, c.X - r, c.Y - r, 2 * r, 2 * r);
                    }
            }
        }

        /// <summary>
        /// The axis line on its edge of the plot (X below, Y left, X2 above, Y2 right), then a tick
        /// and a label every Interval from Minimum.
        /// </summary>
        private void PaintAxis(Graphics g, Axis axis, RectangleF plot)
        {
            float edge = axis.Horizontal ? (axis.Secondary ? plot.Top : plot.Bottom) : (axis.Secondary ? plot.Right : plot.Left);
            float outward = axis.Secondary ? -1 : 1;
            if (!axis.Horizontal) outward = -outward;
            using (Pen p = new Pen(Color.Black, axis.LineWidth))
            {
                if (axis.Horizontal) g.DrawLine(p, plot.Left, edge, plot.Right, edge);
                else g.DrawLine(p, edge, plot.Top, edge, plot.Bottom);
            }
            if (!axis.MajorTickMark.Enabled && !axis.LabelStyle.Enabled) return;

            axis.Range(out double min, out double max);
            // With no Interval set, this stub splits the range into five equal steps, whereas the
            // library picks a rounded interval.
            double step = axis.Interval > 0 ? axis.Interval : (max - min) / 5;
            using (Pen tick = new Pen(axis.MajorTickMark.LineColor))
            using (Brush text = new SolidBrush(axis.LabelStyle.ForeColor))
            using (var format = new StringFormat())
                for (int k = 0; k < 1000 && min + k * step <= max + step * 1e-6; k++)
                {
                    double value = min + k * step;
                    float at = (float)axis.ValueToPixelPosition(value);
                    float end = edge + outward * TickLength;
                    if (axis.MajorTickMark.Enabled)
                    {
                        if (axis.Horizontal) g.DrawLine(tick, at, edge, at, end);
                        else g.DrawLine(tick, edge, at, end, at);
                    }
                    if (!axis.LabelStyle.Enabled) continue;
                    // Labels stand beyond the tick, centred on it along the axis.
                    format.Alignment = axis.Horizontal ? StringAlignment.Center : (outward < 0 ? StringAlignment.Far : StringAlignment.Near);
                    format.LineAlignment = axis.Horizontal ? (outward > 0 ? StringAlignment.Near : StringAlignment.Far) : StringAlignment.Center;
                    PointF place = axis.Horizontal ? new PointF(at, end + outward * 2) : new PointF(end + outward * 2, at);
                    g.DrawString(axis.LabelStyle.Text(value), axis.LabelStyle.Font, text, place, format);
                }
        }

        /// <summary>
        /// A legend docked at the right stands beside the first area and stacks its items; one
        /// docked at the bottom stands below it and lines its items up. Each item is a row of
        /// cells: a symbol (the item's image, or its line or colour) and a text.
        /// </summary>
        private void PaintLegend(Graphics g, Legend legend)
        {
            // Only custom items are shown, and a legend without them draws nothing, whereas the
            // library also lists each series whose IsVisibleInLegend is true.
            if (legend.CustomItems.Count == 0) return;
            var whole = new RectangleF(0, 0, Width, Height);
            RectangleF area = ChartAreas.Count > 0 ? ChartAreas[0].Position.Within(whole) : whole;
            bool right = legend.Docking == Docking.Right;
            RectangleF box = right
                ? new RectangleF(area.Right, area.Top, Width - area.Right, area.Height)
                : new RectangleF(area.Left, area.Bottom, area.Width, Height - area.Bottom);

            float fontHeight = legend.Font.GetHeight(g);
            float Margin(int percent) => fontHeight * percent / 100f;
            var rows = legend.CustomItems.Select(item =>
            {
                LegendCell[] cells = item.Cells.Count > 0 ? item.Cells.ToArray() : new[]
                {
                    new LegendCell(LegendCellType.SeriesSymbol, "", ContentAlignment.MiddleCenter),
                    new LegendCell(LegendCellType.Text, item.Name, ContentAlignment.MiddleLeft)
                };
                SizeF[] sizes = cells.Select(c => c.CellType == LegendCellType.SeriesSymbol
                    ? new SizeF(Margin(c.SeriesSymbolSize.Width), Margin(c.SeriesSymbolSize.Height))
                    : g.MeasureString(c.Text, legend.Font)).ToArray();
                var size = new SizeF(cells.Select((c, i) => sizes[i].Width + Margin(c.Margins.Left + c.Margins.Right)).Sum(),
                    sizes.Max(z => z.Height) + fontHeight / 4);
                return (item, cells, sizes, size);
            }).ToList();

            float length = right ? rows.Sum(r => r.size.Height) : rows.Sum(r => r.size.Width + fontHeight);
            float room = right ? box.Height : box.Width;
            float offset = legend.Alignment == StringAlignment.Center ? (room - length) / 2 : legend.Alignment == StringAlignment.Far ? room - length : 0;
            float x = right ? box.Left + (box.Width - rows.Max(r => r.size.Width)) / 2 : box.Left + offset;
            float y = right ? box.Top + offset : box.Top + (box.Height - rows.Max(r => r.size.Height)) / 2;

            using (Brush text = new SolidBrush(Color.Black))
            using (var format = new StringFormat { LineAlignment = StringAlignment.Center })
                foreach (var (item, cells, sizes, size) in rows)
                {
                    float cellX = x;
                    for (int i = 0; i < cells.Length; i++)
                    {
                        cellX += Margin(cells[i].Margins.Left);
                        if (cells[i].CellType == LegendCellType.Text)
                            g.DrawString(cells[i].Text, legend.Font, text, new RectangleF(cellX, y, sizes[i].Width + 1, size.Height), format);
                        else
                            PaintSymbol(g, item, new RectangleF(cellX, y + (size.Height - sizes[i].Height) / 2, sizes[i].Width, sizes[i].Height));
                        cellX += sizes[i].Width + Margin(cells[i].Margins.Right);
                    }
                    if (right) y += size.Height; else x += size.Width + fontHeight;
                }
        }

        private void PaintSymbol(Graphics g, LegendItem item, RectangleF rect)
        {
            Image image = Images.FirstOrDefault(i => i.Name == item.Image)?.Image;
            if (image != null)
                g.DrawImage(image, rect);
            else if (item.ImageStyle == LegendImageStyle.Line)
                using (Pen p = new Pen(item.Color, item.BorderWidth))
                    g.DrawLine(p, rect.Left, rect.Top + rect.Height / 2, rect.Right, rect.Top + rect.Height / 2);
            else
                using (Brush b = new SolidBrush(item.Color)) g.FillRectangle(b, rect);
        }

        /// <summary>
        /// A placed title has its top-left corner at Position X and Y (percent of the chart); a
        /// rotated one turns about that box, reading downwards (90) or upwards (270).
        /// </summary>
        private void PaintTitle(Graphics g, Title title)
        {
            SizeF size = g.MeasureString(title.Text, title.Font);
            bool turned = title.TextOrientation != TextOrientation.Horizontal;
            SizeF box = turned ? new SizeF(size.Height, size.Width) : size;
            float x = title.Position.Auto ? (Width - box.Width) / 2 : Width * title.Position.X / 100f;
            float y = title.Position.Auto ? 4 : Height * title.Position.Y / 100f;
            if (title.BackColor.A > 0)
                using (Brush b = new SolidBrush(title.BackColor)) g.FillRectangle(b, x, y, box.Width, box.Height);

            GraphicsState state = g.Save();
            if (title.TextOrientation == TextOrientation.Rotated90) { g.TranslateTransform(x + box.Width, y); g.RotateTransform(90); }
            else if (title.TextOrientation == TextOrientation.Rotated270) { g.TranslateTransform(x, y + box.Height); g.RotateTransform(270); }
            else g.TranslateTransform(x, y);
            using (Brush b = new SolidBrush(title.ForeColor)) g.DrawString(title.Text, title.Font, b, 0, 0);
            g.Restore(state);
        }
    }
}
