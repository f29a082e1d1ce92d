/*
 * Runs a cross-section digitizing window: a background image goes into the chart area, the user
 * types a scale for its two axes, and then traces horizon and fault lines by clicking on the
 * image. Mouse pixels become data values through the inner-plot pixel bounds cached by
 * UpdatePixelConstants, so that cache must be refreshed after any layout or size change before
 * conversions are used. Each traced segment keeps parallel X/Y lists plus a transparent chart
 * series used for hit testing and dragging, while the lines and layer fills the user sees are
 * painted in the PostPaint handler. Horizons, faults and scales are kept in text files under the
 * local application data folder, keyed by the line name typed in textBox6. Menus, the status strip
 * and both legends are rebuilt from total_horizons and total_faults after changes, and each place
 * that sets activeHorizon or activeFault also clears the other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;

using System.Drawing.Drawing2D;

using System.Linq;

namespace My_Project
{
    public partial class Form45 : Form
    {
        /// <summary>
        /// Builds the window in a set order: designer controls first, then default scale values in
        /// the text boxes, the marker series, the status strip, the legends and event wiring, and
        /// last the pixel cache and an initial scale. set_scale_fun reads the text boxes, so they
        /// must be filled before it runs.
        /// </summary>
        public Form45()
        {
            InitializeComponent();

            // Default scale values. They go into x_min/x_max/y_min/y_max and the text boxes, and
            // set_scale_fun below reads them back from the text boxes, so the text boxes are what
            // counts.
            x_min = 92;
            x_max = 243;

            y_min = 0.5F;
            y_max =3.2F;

            textBox2.Text = x_min.ToString();
            textBox3.Text = x_max.ToString();

            textBox4.Text = y_min.ToString();
            textBox5.Text = y_max.ToString();
            textBox9.Text = "0.5";

            // Drops the six series the designer added, so that only Series1 (the scale corner
            // markers) and segment series created at run time live in the chart.
            chart1.Series.Clear();

            // Series durchmessung

            Series series = new Series("Series1");

            // Series1 holds just the two scale corner points; visible star markers that stay out
            // of the legend. Code elsewhere skips it by its name "Series1", so that name must
            // stay.
            series.ChartType = SeriesChartType.Point;
            series.MarkerStyle = MarkerStyle.Star4;
            series.MarkerSize = 7;
            series.MarkerColor = Color.Red;
            series.MarkerBorderWidth = 1;
            series.MarkerBorderColor = Color.Black;
            series.IsVisibleInLegend = false;
      

            // Added before set_scale_fun runs, which looks it up by name and fails without it.
            chart1.Series.Add(series);

            // Enable Key Listener
            this.KeyPreview = true;
            // With KeyPreview on, Escape and Delete reach this handler even when a text box or the
            // chart has focus.
            this.KeyDown += new KeyEventHandler(Form45_KeyDown);

            // Initialize multi-layer status bar
            InitializeStatusStrip();

            // Legend1 gets the custom horizon and fault items built in UpdateCustomLegend; the
            // next block adds Legend2 for the fill pattern swatches.
            chart1.Legends["Legend1"].Alignment = StringAlignment.Center;
            chart1.Legends["Legend1"].Font = new Font("Arial", 10, FontStyle.Bold);

            
            
            // SEPARATE PATTERN LEGEND - Bottom Docked
            Legend patternLegend = new Legend("Legend2");
            // Legend2 is looked up by name in UpdateCustomLegend, which only fills it when at
            // least two legends exist.
            patternLegend.Docking = Docking.Bottom;
            patternLegend.Alignment = StringAlignment.Center;
            patternLegend.Font = new Font("Arial", 11, FontStyle.Bold);
            chart1.Legends.Add(patternLegend);
            
            // Wire mouse events for chart interaction
            chart1.MouseDown += new MouseEventHandler(chart1_MouseDown);
            // MouseDown, MouseMove and MouseUp together make the point-drag gesture; MouseClick
            // and MouseDoubleClick, wired in the designer, handle digitizing and selection.
            chart1.MouseUp += new MouseEventHandler(chart1_MouseUp);

            // Wire Chart Paint
            chart1.PostPaint += new EventHandler<ChartPaintEventArgs>(Chart1_PostPaint);

            // Wire Resize
            chart1.SizeChanged += (s, e) => {
                // The cached pixel bounds depend on the chart's width and height, so every resize
                // must recompute them or mouse conversions would use the old size.
                UpdatePixelConstants();
            };

            // Listen for line thickness changes
            numericUpDown1.ValueChanged += new EventHandler(numericUpDown1_ValueChanged);

            // Must precede set_scale_fun and any mouse handling, because xconversion and
            // yconversion read the cached bounds.
            UpdatePixelConstants();
            // Runs at startup with the default text box values; no background image is loaded yet,
            // so no horizons or faults are read, and SaveScale returns early because the line name
            // is still empty.
            set_scale_fun();
            

            // Auto-load scale when Line Name (textBox6) changes
            textBox6.TextChanged += (s, e) => {
                // Only refills the four scale boxes and the Y interval box when a saved row
                // matches; the scale itself takes effect only on the next set_scale_fun call.
                LoadScale(textBox6.Text);
            };
        }

        /// <summary>
        /// Folder holding horizons.dat, faults.dat and scales.dat; it is built from the per-user
        /// local application data path and created on first save.
        /// </summary>
        private string DataDirectory
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Geo Tools", "Cross Section");
            }
        }
        /// <summary>
        /// These lists are the single source for menus, legends, painting, saving and hit-test
        /// lookups; chart series are rebuilt or removed to follow them.
        /// </summary>
        List<Horizon> total_horizons = new List<Horizon>(); // multiple horizon support
        List<Fault> total_faults = new List<Fault>(); 
        
        /// <summary>
        /// Counts chart titles added through GetChartTitle; Undo removes the title at index
        /// title_position - 1, so it must match the order titles were added to chart1.Titles.
        /// </summary>
        int title_position = 0;
        /// <summary>
        /// Incremented on each Digitize press; nothing shown here reads it.
        /// </summary>
        int digitize_count = 0;
        bool digitize_state = false;
        bool set_scale = false;
        bool label_indicator = false;
        /// <summary>
        /// Pixel bounds of the inner plot area inside chart1, filled by UpdatePixelConstants and
        /// used as the ends of the linear pixel-to-value mapping.
        /// </summary>
        float global_e_xmin, global_e_xmax, global_e_ymin, global_e_ymax;
        
        /// <summary>
        /// Target of new segments and of the status strip colouring. Code that sets one of these
        /// two clears the other.
        /// </summary>
        Horizon activeHorizon = null;
        Fault activeFault = null;
        /// <summary>
        /// Segment whose series shows green circle markers; Escape, a click on empty space or
        /// Delete clears it.
        /// </summary>
        Segment selectedSegment = null;
        /// <summary>
        /// Segment being digitized. It is not yet in any Horizon or Fault list; a double-click
        /// attaches it, while Escape or a new Digitize press drops it.
        /// </summary>
        Segment currentSegment = null;
        /// <summary>
        /// Counters updated while loading; nothing shown here reads them.
        /// </summary>
        int horizon_count = 0;
        int fault_count = 0;
        int segment_count_in_horizon = 0;
        
        // Interaction state
        DataPoint draggedPoint = null;
        Segment draggedSegment = null;
        int draggedPointIndex = -1; // Index of the dragged point
        /// <summary>
        /// Full-opacity copy of the loaded image; every opacity change draws a new bitmap from
        /// this, so it must stay alive while the image is shown.
        /// </summary>
        Image originalBackgroundImage = null;
        string currentBgImageName = ""; // Tracks current bg image in chart.Images
        

        // --- STATUS BAR ELEMENTS ---
        ToolStripStatusLabel lblHorizon;
        /// <summary>
        /// Status strip items created in InitializeStatusStrip and recoloured by
        /// UpdateStatusHorizon and UpdateStatusFault; they are null until that method runs.
        /// </summary>
        ToolStripStatusLabel lblActiveHorizon;
        ToolStripDropDownButton btnHorizonManager;

        ToolStripStatusLabel lblFault;
        ToolStripStatusLabel lblActiveFault;
        ToolStripDropDownButton btnFaultManager;

        /// <summary>
        /// Converts the chart area and inner plot positions (percentages of the chart and of the
        /// area) to pixel bounds. Example with the layout set on image load and a 1333 x 804 chart:
        /// X runs from 1333 × 0.9 × 0.085 ≈ 101.97 to 1333 × 0.9 × 0.965 ≈ 1157.71, and Y from 804
        /// × 0.95 × 0.13 ≈ 99.29 to 804 × 0.95 × 0.95 ≈ 725.61.
        /// </summary>
        private void UpdatePixelConstants()
        {
            if (chart1.ChartAreas.Count == 0) return;

            ChartArea area = chart1.ChartAreas[0];
            float areaX = area.Position.X / 100f;
            float areaWidth = area.Position.Width / 100f;
            float areaY = area.Position.Y / 100f;
            float areaHeight = area.Position.Height / 100f;
            float innerX = area.InnerPlotPosition.X / 100f;
            float innerWidth = area.InnerPlotPosition.Width / 100f;
            float innerY = area.InnerPlotPosition.Y / 100f;
            float innerHeight = area.InnerPlotPosition.Height / 100f;

            // Pixel boundaries of the inner plot area
            global_e_xmin = chart1.Width * (areaX + areaWidth * innerX);
            // Right edge is the inner plot's left offset plus its width, both scaled by the area
            // width.
            global_e_xmax = chart1.Width * (areaX + areaWidth * (innerX + innerWidth));
            global_e_ymin = chart1.Height * (areaY + areaHeight * innerY);
            global_e_ymax = chart1.Height * (areaY + areaHeight * (innerY + innerHeight));
        }

        /// <summary>
        /// Applies the new pen width to every series but the Series1 markers, then rebuilds the
        /// legend so its line samples use the same width. The painted lines read the control value
        /// directly on the next repaint.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            int thickness = (int)numericUpDown1.Value;
            foreach (Series series in chart1.Series)
            {
                if (series.Name != "Series1")
                    series.BorderWidth = thickness;
            }
            UpdateCustomLegend();
        }

        /// <summary>
        /// Replaces the designer's status items with a coordinate label, spacers and separate
        /// horizon and fault sections. The coordinate label is recreated here, so the field points
        /// to the new object from now on.
        /// </summary>
        void InitializeStatusStrip()
        {
            // Clearing first keeps this safe to call again without duplicating items.
            statusStrip1.Items.Clear();
            
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new Size(150, 17);
            toolStripStatusLabel1.Text = "X: 0 Y: 0";
            statusStrip1.Items.Add(toolStripStatusLabel1);
            
            // A label of spaces acts as a visual gap between sections.
            statusStrip1.Items.Add(new ToolStripStatusLabel("        "));

            // --- HORIZON SECTION ---
            lblHorizon = new ToolStripStatusLabel("Horizon: ");
            statusStrip1.Items.Add(lblHorizon);

            btnHorizonManager = new ToolStripDropDownButton("Horizon Manager");
            statusStrip1.Items.Add(btnHorizonManager);

            lblActiveHorizon = new ToolStripStatusLabel("        Active Horizon: None");
            statusStrip1.Items.Add(lblActiveHorizon);

            statusStrip1.Items.Add(new ToolStripStatusLabel("        "));

            // --- FAULT SECTION ---
            lblFault = new ToolStripStatusLabel("Fault: ");
            statusStrip1.Items.Add(lblFault);

            btnFaultManager = new ToolStripDropDownButton("Fault Manager");
            statusStrip1.Items.Add(btnFaultManager);

            lblActiveFault = new ToolStripStatusLabel("        Active Fault: None");
            statusStrip1.Items.Add(lblActiveFault);
        }

        /// <summary>
        /// The menu is rebuilt on each click so it lists the current horizons and marks the active
        /// one.
        /// </summary>
        private void horizonManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateHorizonMenu();
        }

        /// <summary>
        /// Rebuilds both the menu-bar drop-down and the status-strip drop-down from total_horizons.
        /// Each entry gets a colour swatch, a click that makes it active (clearing any active
        /// fault) and, in the menu bar only, a Delete sub-item. It ends by rebuilding the legend,
        /// which is how deletions reach the legend.
        /// </summary>
        private void UpdateHorizonMenu()
        {
            // btnHorizonManager is used below without a check, so InitializeStatusStrip must have
            // run first.
            if (horizonManagerToolStripMenuItem == null) return;

            // Both lists are cleared and refilled together so the two drop-downs always show the
            // same horizons.
            horizonManagerToolStripMenuItem.DropDownItems.Clear();
            btnHorizonManager.DropDownItems.Clear();

            ToolStripMenuItem manageItem = new ToolStripMenuItem("Manage Horizons...");
            manageItem.Click += (s, e) => OpenHorizonManager();
            horizonManagerToolStripMenuItem.DropDownItems.Add(manageItem);
            
            ToolStripMenuItem statusManageItem = new ToolStripMenuItem("Manage Horizons...");
            statusManageItem.Click += (s, e) => OpenHorizonManager();
            btnHorizonManager.DropDownItems.Add(statusManageItem);

            horizonManagerToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            btnHorizonManager.DropDownItems.Add(new ToolStripSeparator());

            // The loop variable is captured by each lambda below; each pass has its own h, so each
            // item acts on its own horizon.
            foreach (var h in total_horizons)
            {
                // Top Menu Item
                ToolStripMenuItem item = new ToolStripMenuItem(h.Name);
                if (h == activeHorizon) item.Checked = true;
                
                // One 16 x 16 swatch filled with the horizon colour is shared by the menu-bar item
                // and the status-strip item.
                var bmp = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bmp)) { g.Clear(h.Color); }
                item.Image = bmp;
                
                // Selecting a horizon makes it the drawing target; both menus and both status
                // sections are refreshed so checks and colours change together.
                item.Click += (s, e) => 
                {
                    activeHorizon = h;
                    activeFault = null;
                    UpdateStatusHorizon();
                    UpdateStatusFault();
                    UpdateHorizonMenu();
                    UpdateFaultMenu();
                };

                ToolStripMenuItem deleteOptionX = new ToolStripMenuItem("Delete");
                // Deleting removes the horizon's series from the chart, drops it from the list,
                // clears it as active if needed and rewrites horizons.dat for the current line.
                deleteOptionX.Click += (s, e) => 
                {
                    if (MessageBox.Show($"Delete '{h.Name}'?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // 1. Remove series
                        foreach (var seg in h.Segments) chart1.Series.Remove(seg.ChartSeries);
                        // 2. Remove from list
                        total_horizons.Remove(h);
                        
                        // 3. Reset selection if active
                        if (activeHorizon == h) activeHorizon = null;
                        
                        // 4. Update UI
                        UpdateStatusHorizon();
                        // Rebuilding here also refreshes the legend, since UpdateHorizonMenu ends
                        // with UpdateCustomLegend.
                        UpdateHorizonMenu();
                        SaveHorizons(); 
                    }
                };
                item.DropDownItems.Add(deleteOptionX);
                
                horizonManagerToolStripMenuItem.DropDownItems.Add(item);


                // Status Bar Button
                ToolStripMenuItem statusItem = new ToolStripMenuItem(h.Name);
                // The status-strip copy has the same click behaviour but no Delete sub-item.
                if (h == activeHorizon) statusItem.Checked = true;
                statusItem.Image = bmp;
                statusItem.Click += (s, e) => 
                {
                    activeHorizon = h;
                    activeFault = null;
                    UpdateStatusHorizon();
                    UpdateStatusFault();
                    UpdateHorizonMenu();
                    UpdateFaultMenu();
                };
                
                btnHorizonManager.DropDownItems.Add(statusItem);
            }

            // Keeps the legend in step with any change in colours or segment counts.
            UpdateCustomLegend();
        }

        /// <summary>
        /// Rebuilds the legends from the data lists rather than from chart series: Legend1 gets one
        /// line sample per horizon or fault that has at least one segment, and Legend2 gets one
        /// pattern swatch per horizon with a fill style. Segment series are hidden from the legend,
        /// so these custom items are all the legend shows.
        /// </summary>
        private void UpdateCustomLegend()
        {
            if (chart1.Legends.Count == 0) return;
            
            Legend legend = chart1.Legends["Legend1"];
            // Entries with no segments are skipped, so a new empty horizon has no legend entry
            // until its first segment is finished.
            legend.CustomItems.Clear(); // Clear ALL -> The only place to do so

            // 1. Add Horizon Items
            foreach (var h in total_horizons)
            {
                // Line samples use the shared thickness from numericUpDown1 so they match the
                // painted lines.
                if (h.Segments.Count > 0)
                {
                    LegendItem item = new LegendItem();
                    item.Name = h.Name;
                    item.Color = h.Color;
                    item.ImageStyle = LegendImageStyle.Line;
                    item.BorderWidth = (int)numericUpDown1.Value;
                    legend.CustomItems.Add(item);
                }
            }
            
            // 2. Add Fault Items (Legend1)
            foreach (var f in total_faults)
            {
                if (f.Segments.Count > 0)
                {
                    LegendItem item = new LegendItem();
                    item.Name = f.Name;
                    item.Color = f.Color;
                    item.ImageStyle = LegendImageStyle.Line;
                    item.BorderWidth = (int)numericUpDown1.Value;
                    legend.CustomItems.Add(item);
                }
            }

            // 3. Pattern Legend (Legend2)
            if (chart1.Legends.Count >= 2)
            {
                // Text auto-fit is off so the font set in the constructor is kept.
                Legend patternLegend = chart1.Legends["Legend2"];
                patternLegend.IsTextAutoFit = false;
                patternLegend.CustomItems.Clear();

                foreach (var h in total_horizons)
                {
                    // Only horizons with segments and a fill style other than None get a swatch,
                    // matching which layers PostPaint fills.
                    if (h.Segments.Count > 0 && h.FillStyle != HorizonFillStyle.None)
                    {
                        // Create unique image for pattern
                        string imgName = "Pattern_" + h.Name;
                        
                        // Remove existing image with same name if any (cleanup)
                        int idx = chart1.Images.IndexOf(imgName);
                        // The image named for this horizon is removed and disposed before a new
                        // one is added, so repeated rebuilds do not pile up images under one name.
                        // Two horizons with the same name would share a single image name.
                        if (idx != -1)
                        {
                            var namedImage = chart1.Images[idx];
                            chart1.Images.RemoveAt(idx);
                            namedImage.Image?.Dispose();
                        }

                        // Create thumbnail of pattern
                        Bitmap patternThumb = new Bitmap(64, 64);
                        // Draws a 64 x 64 swatch: a white background, then a solid or hatched fill
                        // like the one PostPaint uses, then a black frame.
                        using (Graphics g = Graphics.FromImage(patternThumb))
                        {
                            g.Clear(Color.White);
                            Rectangle rect = new Rectangle(0, 0, 64, 64);
                            
                            if (h.FillStyle == HorizonFillStyle.Solid)
                            {
                                using (Brush b = new SolidBrush(h.FillColor))
                                    g.FillRectangle(b, rect);
                            }
                            else
                            {
                                // Same brush as DrawCurrentPolygon: hatch lines in black at alpha
                                // 100 over the fill colour.
                                using (HatchBrush hb = new HatchBrush(h.HatchStyle, Color.FromArgb(100, Color.Black), h.FillColor))
                                    g.FillRectangle(hb, rect);
                            }
                            
                            using (Pen border = new Pen(Color.Black, 2))
                                g.DrawRectangle(border, 0, 0, 63, 63);
                        }
                        
                        // The chart owns this bitmap through its Images collection; the cleanup
                        // above disposes it on the next rebuild.
                        chart1.Images.Add(new NamedImage(imgName, patternThumb));

                        LegendItem pItem = new LegendItem();
                        // Uses the custom pattern name when one is set, otherwise the hatch
                        // style's enum name, e.g. "DiagonalCross".
                        string patternName = !string.IsNullOrEmpty(h.PatternName) ? h.PatternName : h.HatchStyle.ToString();
                        
                        pItem.Image = imgName;
                        
                        // First cell contains the pattern image, second cell contains the text
                        pItem.Cells.Clear();
                        // The first cell draws the item's image as its series symbol; the large
                        // symbol size lets the swatch show at more than a thumbnail.
                        var imageCell = new LegendCell(LegendCellType.SeriesSymbol, "", ContentAlignment.MiddleLeft);
                        imageCell.SeriesSymbolSize = new Size(500, 200);
                        pItem.Cells.Add(imageCell);
                        
                        // The second cell carries the name text, pushed 10 units away from the
                        // swatch.
                        var textCell = new LegendCell(LegendCellType.Text, patternName, ContentAlignment.MiddleLeft);
                        textCell.Margins = new Margins(10, 0, 0, 0);
                        pItem.Cells.Add(textCell);
                        
                        patternLegend.CustomItems.Add(pItem);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt on each click, like the horizon menu.
        /// </summary>
        private void faultManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UpdateFaultMenu();
        }

        /// <summary>
        /// Mirror of UpdateHorizonMenu for faults: both drop-downs are rebuilt, a click makes the
        /// fault active and clears the active horizon, and Delete removes its series and rewrites
        /// faults.dat.
        /// </summary>
        private void UpdateFaultMenu()
        {
            if (faultManagerToolStripMenuItem == null) return;

            faultManagerToolStripMenuItem.DropDownItems.Clear();
            btnFaultManager.DropDownItems.Clear();

            ToolStripMenuItem manageItem = new ToolStripMenuItem("Manage Faults...");
            manageItem.Click += (s, e) => OpenFaultManager();
            faultManagerToolStripMenuItem.DropDownItems.Add(manageItem);
            
            ToolStripMenuItem statusManageItem = new ToolStripMenuItem("Manage Faults...");
            statusManageItem.Click += (s, e) => OpenFaultManager();
            btnFaultManager.DropDownItems.Add(statusManageItem);

            faultManagerToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
            btnFaultManager.DropDownItems.Add(new ToolStripSeparator());

            foreach (var f in total_faults)
            {
                // Top Menu Item
                ToolStripMenuItem item = new ToolStripMenuItem(f.Name);
                if (f == activeFault) item.Checked = true;
                
                var bmp = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bmp)) { g.Clear(f.Color); }
                item.Image = bmp;
                
                // Selecting a fault clears activeHorizon, so new segments go to this fault.
                item.Click += (s, e) => 
                {
                    activeFault = f;
                    activeHorizon = null;
                    UpdateStatusFault();
                    UpdateStatusHorizon();
                    UpdateFaultMenu();
                    UpdateHorizonMenu();
                };

                ToolStripMenuItem deleteOptionF = new ToolStripMenuItem("Delete");
                // Deleting a fault does not touch horizons; the legend is refreshed through
                // UpdateFaultMenu.
                deleteOptionF.Click += (s, e) => 
                {
                    if (MessageBox.Show($"Delete '{f.Name}'?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        foreach (var seg in f.Segments) chart1.Series.Remove(seg.ChartSeries);
                        total_faults.Remove(f);
                        
                        if (activeFault == f) activeFault = null;
                        
                        UpdateStatusFault();
                        UpdateFaultMenu();
                        SaveFaults();
                    }
                };
                item.DropDownItems.Add(deleteOptionF);
                
                faultManagerToolStripMenuItem.DropDownItems.Add(item);


                // Status Bar Button
                ToolStripMenuItem statusItem = new ToolStripMenuItem(f.Name);
                if (f == activeFault) statusItem.Checked = true;
                statusItem.Image = bmp;
                statusItem.Click += (s, e) => 
                {
                    activeFault = f;
                    activeHorizon = null;
                    UpdateStatusFault();
                    UpdateStatusHorizon();
                    UpdateFaultMenu();
                    UpdateHorizonMenu();
                };
                
                btnFaultManager.DropDownItems.Add(statusItem);
            }
            UpdateCustomLegend();
        }

        /// <summary>
        /// Opens the modal horizon manager on the live total_horizons list. The callback refreshes
        /// the status, menu, file and chart series, so edits made in the dialog are saved for the
        /// current line name.
        /// </summary>
        private void OpenHorizonManager()
        {
            var mgr = new HorizonManagerForm(total_horizons, () =>
            {
                UpdateStatusHorizon();
                UpdateHorizonMenu();
                SaveHorizons();
                RefreshChartSeries();
            });
            // ShowDialog blocks until the manager closes; the callback may run while it is open.
            mgr.ShowDialog();
        }
        
        /// <summary>
        /// Same pattern as the horizon manager, working on total_faults and faults.dat.
        /// </summary>
        private void OpenFaultManager()
        {
            var mgr = new FaultManagerForm(total_faults, () =>
            {
                UpdateStatusFault();
                UpdateFaultMenu();
                SaveFaults();
                RefreshChartSeries();
            });
            mgr.ShowDialog();
        }

        /// <summary>
        /// Brings chart1.Series in line with the data lists: series that no segment owns (apart
        /// from Series1) are removed, series of listed segments are re-added if missing, and each
        /// is made transparent with the shared width and the segment's name. The visible drawing is
        /// left to PostPaint.
        /// </summary>
        private void RefreshChartSeries()
        {
            // Synchronize chart series with total_horizons and total_faults
            // This is needed if thickness changed or order changed
            var existingHorizonSeries = total_horizons.SelectMany(h => h.Segments).Select(s => s.ChartSeries).ToList();
            var existingFaultSeries = total_faults.SelectMany(f => f.Segments).Select(s => s.ChartSeries).ToList();
            
            // Iterates over a copy because series are removed from the collection inside the loop.
            foreach (var s in chart1.Series.ToList())
            {
                // Series1 is kept by name because it holds the scale corner markers, not segment
                // data.
                if (s.Name != "Series1" && !existingHorizonSeries.Contains(s) && !existingFaultSeries.Contains(s))
                    chart1.Series.Remove(s);
            }

            foreach (var h in total_horizons)
            {
                for (int i = 0; i < h.Segments.Count; i++)
                {
                    var seg = h.Segments[i];
                    // Contains compares series objects, so a series is added back only when this
                    // exact object is missing.
                    if (!chart1.Series.Contains(seg.ChartSeries))
                        chart1.Series.Add(seg.ChartSeries);
                    
                    // Apply settings to existing chart series objects
                    seg.ChartSeries.Color = Color.Transparent;
                    // Series stay transparent so they are still hit-testable for selection and
                    // dragging while PostPaint draws the visible lines.
                    seg.ChartSeries.BorderWidth = (int)numericUpDown1.Value;
                    seg.ChartSeries.Name = seg.Name;
                    seg.ChartSeries.IsVisibleInLegend = false; // Fully controlled by our Custom Legend
                }
            }
            
            foreach (var f in total_faults)
            {
                for (int i = 0; i < f.Segments.Count; i++)
                {
                    var seg = f.Segments[i];
                    if (!chart1.Series.Contains(seg.ChartSeries))
                        chart1.Series.Add(seg.ChartSeries);
                    
                    // Apply settings
                    seg.ChartSeries.Color = Color.Transparent;
                    seg.ChartSeries.BorderWidth = (int)numericUpDown1.Value;
                    seg.ChartSeries.Name = seg.Name;
                    seg.ChartSeries.IsVisibleInLegend = false; // Fully controlled by our Custom Legend
                }
            }
            
            UpdateCustomLegend();
        }

        /// <summary>
        /// Opens the same manager as the menu item.
        /// </summary>
        private void AddHorizonBtn_Click(object sender, EventArgs e)
        {
            OpenHorizonManager();
        }

        /// <summary>
        /// Rewrites horizons.dat in three blocks: one header line per horizon in memory, then the
        /// data lines of every other line name, then the data lines of the current line name from
        /// memory. Header lines already in the file are dropped and replaced by the in-memory ones,
        /// so headers are shared across line names while points are kept per line.
        /// </summary>
        private void SaveHorizons()
        {
             try
            {
                // The folder is created on first save so File.WriteAllLines does not fail on a new
                // machine.
                if (!Directory.Exists(DataDirectory)) Directory.CreateDirectory(DataDirectory);
                string path = Path.Combine(DataDirectory, "horizons.dat");
                // The line name in textBox6 is the key on each data line; changing it before
                // saving files the points under the new name.
                string currentLine = textBox6.Text;
                
                // 讀取現有資料並保留其他 Line 的資料
                var allLines = new List<string>();
                var otherLinesData = new List<string>();
                
                if (File.Exists(path))
                {
                    var lines = File.ReadAllLines(path);
                    foreach (var l in lines)
                    {
                        if (string.IsNullOrWhiteSpace(l)) continue;
                        // Header lines are dropped here and rewritten below from total_horizons.
                        if (!l.StartsWith("H|")) // skip header, will regenerate
                        {
                            var parts = l.Split('\t');
                            // A data line's first tab field is its line name; only rows of the
                            // current line are dropped, since they are rewritten from memory.
                            if (parts.Length > 0 && parts[0] == currentLine)
                                continue; // 跳過當前 Line 的舊資料
                            else
                                otherLinesData.Add(l); // 保留其他 Line 的資料
                        }
                    }
                }
                
                // 新增 Header
                foreach (var h in total_horizons)
                {
                    // Header fields are name, line colour as ARGB int, fill style as int, fill
                    // colour as ARGB int, hatch style as int and pattern name. A '|' inside a name
                    // would shift these fields when read back.
                    string headerLine = $"H|{h.Name}|{h.Color.ToArgb()}|{(int)h.FillStyle}|{h.FillColor.ToArgb()}|{(int)h.HatchStyle}|{h.PatternName}";
                    allLines.Add(headerLine);
                }
                
                // 加入其他 Line 的資料
                allLines.AddRange(otherLinesData);
                
                // 加入當前 Line 的積分資料
                foreach (var h in total_horizons)
                {
                    foreach (var s in h.Segments)
                    {
                        for(int i=0; i<s.X.Count; i++)
                        {
                            // One row per point: line name, horizon, segment, X, a fixed 0 and Y.
                            // LoadHorizons reads X from field 3 and Y from field 5.
                            allLines.Add($"{currentLine}\t{h.Name}\t{s.Name}\t{s.X[i]}\t0\t{s.Y[i]}");
                        }
                    }
                }
                // The whole file is rewritten at once; any exception above leaves the old file as
                // it was and shows a message.
                File.WriteAllLines(path, allLines);
            }
            catch (Exception ex) { MessageBox.Show("Error saving: " + ex.Message); }
        }

        /// <summary>
        /// Reloads horizons for the current line name: existing segment series are removed from the
        /// chart, then a first pass creates every horizon named in any header, and a second pass
        /// adds the points of data lines whose line name matches textBox6. Horizons from headers
        /// appear even when the current line has no points for them.
        /// </summary>
        private void LoadHorizons()
        {
             string path = Path.Combine(DataDirectory, "horizons.dat");
             // With no file the current horizons are left untouched.
             if (!File.Exists(path)) return;
             try
             {
                 // 清除現有 Series
                foreach(var h in total_horizons)
                {
                    foreach(var s in h.Segments)
                    {
                         if (s.ChartSeries != null && chart1.Series.Contains(s.ChartSeries))
                             chart1.Series.Remove(s.ChartSeries);
                    }
                }
                 // The active horizon is cleared because the objects it could point to are
                 // replaced.
                 total_horizons.Clear();
                 activeHorizon = null;
                 UpdateStatusHorizon();
                 horizon_count = 0;
                 
                 // Read once before the passes, so both passes filter on the same name.
                 string currentLine = textBox6.Text;
                 var lines = File.ReadAllLines(path);
                 
                 // 第一次 pass: 載入所有 Header (不篩選 Line)
                 foreach (var l in lines)
                 {
                    // Header fields are read by position: name, colour, fill style, fill colour,
                    // hatch style and an optional pattern name.
                    if (l.StartsWith("H|"))
                    {
                        var p = l.Split('|');
                        // H|Name|Color|FillStyle|FillColor|HatchStyle|PatternName
                        if (p.Length >= 6)
                        {
                            string hName = p[1];
                            // Finding by name means a name repeated in two headers updates one
                            // horizon, and the later header wins.
                            var h = total_horizons.FirstOrDefault(hor => hor.Name == hName);
                            if (h == null)
                            {
                                h = new Horizon { Name = hName };
                                total_horizons.Add(h);
                                horizon_count++;
                            }
                            
                            try {
                                h.Color = Color.FromArgb(int.Parse(p[2]));
                                // Ints are cast to the enum with no range check; a bad number in
                                // the file leaves an undefined fill style value.
                                h.FillStyle = (HorizonFillStyle)int.Parse(p[3]);
                                h.FillColor = Color.FromArgb(int.Parse(p[4]));
                                
                                try {
                                    // Enum.Parse accepts both the integer written by SaveHorizons
                                    // and a style name; on failure the hatch style keeps its
                                    // default.
                                    h.HatchStyle = (HatchStyle)Enum.Parse(typeof(HatchStyle), p[5], true);
                                } catch {}
                                
                                if (p.Length >= 7) h.PatternName = p[6];
                            } catch {}
                        }
                    }
                 }
                 
                 // 第二次 pass: 只載入當前 Line 的積分資料
                 foreach (var l in lines)
                 {
                     // Data lines are told apart from headers only by the "H|" prefix, then split
                     // on tabs.
                     if (l.StartsWith("H|")) continue;
                     var p = l.Split('\t');
                     if (p.Length >= 6)
                     {
                         // Data line: Line \t Horizon \t Segment \t X \t 0 \t Y
                         string lineName = p[0];
                         // Rows of other line names stay in the file but are not loaded.
                         if (lineName != currentLine) continue; // 只讀取當前 Line 的資料
                         
                         string hName = p[1];
                         string sName = p[2];
                         // A number that does not parse throws, which aborts the rest of the load
                         // and shows the error message.
                         float x = float.Parse(p[3]);
                         float y = float.Parse(p[5]);
                         
                         // 找到或建立 Horizon
                         var h = total_horizons.FirstOrDefault(hor => hor.Name == hName);
                         if (h == null)
                         {
                             h = new Horizon { Name = hName, Color = Color.Red }; // 應該有 Header，但萬一沒有就給個預設值
                             total_horizons.Add(h);
                             horizon_count++;
                         }
                         
                         // 找到或建立 Segment
                         var s = h.Segments.FirstOrDefault(seg => seg.Name == sName);
                         // A segment is created on the first row with its name; later rows with
                         // the same horizon and segment name append to it in file order, so point
                         // order is the order rows were written.
                         if (s == null)
                         {
                             s = new Segment { Name = sName };
                             Series series = new Series(s.Name);
                             series.ChartType = SeriesChartType.Spline;
                             series.BorderWidth = (int)numericUpDown1.Value;
                             
                             // Transparent series keep the points hit-testable for dragging while
                             // PostPaint draws the visible line.
                             series.Color = Color.Transparent; // Use transparent for single line mode
                             series.IsVisibleInLegend = false; // Controlled by CustomLegend

                             chart1.Series.Add(series);
                             s.ChartSeries = series;
                             h.Segments.Add(s);
                         }
                         
                         // X, Y and the series points are appended together, keeping index i the
                         // same point in all three; dragging relies on that.
                         s.X.Add(x);
                         s.Y.Add(y);
                         s.ChartSeries.Points.AddXY(x, y);
                     }
                 }
                 // The legend and menu are rebuilt once after all rows, not per row.
                 UpdateCustomLegend();
                 UpdateHorizonMenu();
             }
             catch (Exception ex) { MessageBox.Show("Error loading: " + ex.Message); }
        }
        /// <summary>
        /// Pixel position of the last digitized click, the fixed end of the rubber-band line.
        /// </summary>
        int first_point_X;
        int first_point_Y;
        /// <summary>
        /// 1 once the current segment has a point, so MouseMove draws the rubber band; 0 after a
        /// finish, Escape or a new Digitize press.
        /// </summary>
        int rubber_band_indicator=0;

        /// <summary>
        /// x_min/y_min hold the first typed value of each pair and x_max/y_max the second,
        /// whichever is larger; conversions map the left and top plot edges to the first values.
        /// </summary>
        float x_max;
        float x_min;
        float y_max;
        float y_min;

        /// <summary>
        /// Raw values parsed from the four scale text boxes by set_scale_fun.
        /// </summary>
        float scalex1;
        float scalex2;
        float scaley1;
        float scaley2;
        /// <summary>
        /// Set by set_scale_fun from the order of the typed values and used by chart_minmax_update
        /// to pick axis limits and reversal.
        /// </summary>
        bool xreverse=false;
        bool yreverse = false;

        // --- FAULT DATA TABLE METHODS ---
        private void SaveFaults()
        {
            // Same layout as SaveHorizons but for faults.dat: fault headers F|name|colour first,
            // then other lines' rows, then the current line's rows rebuilt from memory.
            try
            {
                if (!Directory.Exists(DataDirectory)) Directory.CreateDirectory(DataDirectory);
                string path = Path.Combine(DataDirectory, "faults.dat");
                string currentLine = textBox6.Text;
                
                // 讀取現有資料並保留其他 Line 的資料
                var allLines = new List<string>();
                var otherLinesData = new List<string>();
                
                if (File.Exists(path))
                {
                    var lines = File.ReadAllLines(path);
                    foreach (var l in lines)
                    {
                        if (string.IsNullOrWhiteSpace(l)) continue;
                        if (!l.StartsWith("F|")) // skip header, will regenerate
                        {
                            var parts = l.Split('\t');
                            if (parts.Length > 0 && parts[0] == currentLine)
                                continue; // 跳過當前 Line 的舊資料
                            else
                                otherLinesData.Add(l); // 保留其他 Line 的資料
                        }
                    }
                }
                
                // 新增 Header
                foreach (var f in total_faults)
                {
                    // Fault headers keep only name and ARGB colour; faults have no fill settings.
                    string headerLine = $"F|{f.Name}|{f.Color.ToArgb()}";
                    allLines.Add(headerLine);
                }
                
                // 加入其他 Line 的資料
                allLines.AddRange(otherLinesData);
                
                // 加入當前 Line 的積分資料
                foreach (var f in total_faults)
                {
                    foreach (var s in f.Segments)
                    {
                        for(int i=0; i<s.X.Count; i++)
                        {
                            allLines.Add($"{currentLine}\t{f.Name}\t{s.Name}\t{s.X[i]}\t0\t{s.Y[i]}");
                        }
                    }
                }
                File.WriteAllLines(path, allLines);
            }
            catch (Exception ex) { MessageBox.Show("Error saving faults: " + ex.Message); }
        }

        /// <summary>
        /// Mirror of LoadHorizons for faults: series removed, headers loaded for all lines, then
        /// points only for the current line name. Fault series use the Line chart type rather than
        /// Spline.
        /// </summary>
        private void LoadFaults()
        {
             string path = Path.Combine(DataDirectory, "faults.dat");
             if (!File.Exists(path)) return;
             try
             {
                 // 清除現有 Series
                foreach(var f in total_faults)
                {
                    foreach(var s in f.Segments)
                    {
                         if (s.ChartSeries != null && chart1.Series.Contains(s.ChartSeries))
                             chart1.Series.Remove(s.ChartSeries);
                    }
                }
                 total_faults.Clear();
                 activeFault = null;
                 UpdateStatusFault();
                 fault_count = 0;
                 
                 string currentLine = textBox6.Text;
                 var lines = File.ReadAllLines(path);
                 
                 // 第一次 pass: 載入所有 Header (不篩選 Line)
                 foreach (var l in lines)
                 {
                    // A header needs at least three '|' fields; the colour parse failing leaves
                    // the fault's default colour.
                    if (l.StartsWith("F|"))
                    {
                        var p = l.Split('|');
                        // F|Name|Color
                        if (p.Length >= 3)
                        {
                            string fName = p[1];
                            var f = total_faults.FirstOrDefault(flt => flt.Name == fName);
                            if (f == null)
                            {
                                f = new Fault { Name = fName };
                                total_faults.Add(f);
                                fault_count++;
                            }
                            
                            try {
                                f.Color = Color.FromArgb(int.Parse(p[2]));
                            } catch {}
                        }
                    }
                 }
                 
                 // 第二次 pass: 只載入當前 Line 的積分資料
                 foreach (var l in lines)
                 {
                     if (l.StartsWith("F|")) continue;
                     var p = l.Split('\t');
                     if (p.Length >= 6)
                     {
                         // Data line: Line \t Fault \t Segment \t X \t 0 \t Y
                         string lineName = p[0];
                         if (lineName != currentLine) continue; // 只讀取當前 Line 的資料
                         
                         string fName = p[1];
                         string sName = p[2];
                         float x = float.Parse(p[3]);
                         float y = float.Parse(p[5]);
                         
                         // 找到或建立 Fault
                         var f = total_faults.FirstOrDefault(flt => flt.Name == fName);
                         if (f == null)
                         {
                             // A data row whose fault has no header still loads, with a yellow
                             // default colour.
                             f = new Fault { Name = fName, Color = Color.Yellow };
                             total_faults.Add(f);
                             fault_count++;
                         }
                         
                         // 找到或建立 Segment
                         var s = f.Segments.FirstOrDefault(seg => seg.Name == sName);
                         if (s == null)
                         {
                             s = new Segment { Name = sName };
                             Series series = new Series(s.Name);
                             // Straight segments between points, matching the polyline
                             // DrawAllLines paints for faults.
                             series.ChartType = SeriesChartType.Line;
                             series.BorderWidth = (int)numericUpDown1.Value;
                             series.Color = Color.Transparent;
                             series.IsVisibleInLegend = false; // Controlled by CustomLegend

                             chart1.Series.Add(series);
                             s.ChartSeries = series;
                             f.Segments.Add(s);
                         }
                         
                         s.X.Add(x);
                         s.Y.Add(y);
                         s.ChartSeries.Points.AddXY(x, y);
                     }
                 }
                 UpdateCustomLegend();
                 UpdateFaultMenu();
             }
             catch (Exception ex) { MessageBox.Show("Error loading faults: " + ex.Message); }
        }

        // --- SCALE PERSISTENCE ---
        private void SaveScale()
        {
            // Keeps one scale row per line name in scales.dat: every row for other names is kept
            // and the current one is replaced by the text box values as typed.
            try
            {
                if (!Directory.Exists(DataDirectory)) Directory.CreateDirectory(DataDirectory);
                string path = Path.Combine(DataDirectory, "scales.dat");
                string currentLine = textBox6.Text;
                
                // Without a line name there is no key, so nothing is saved; this is what happens
                // at startup.
                if (string.IsNullOrWhiteSpace(currentLine)) return;

                var allLines = new List<string>();
                if (File.Exists(path))
                {
                    var lines = File.ReadAllLines(path);
                    foreach (var l in lines)
                    {
                        if (string.IsNullOrWhiteSpace(l)) continue;
                        var parts = l.Split('\t');
                        // Rows with the current name are skipped so the appended row is the only
                        // one for that name.
                        if (parts.Length > 0 && parts[0] != currentLine)
                            allLines.Add(l);
                    }
                }
                
                // Format: LineName \t X1 \t X2 \t Y1 \t Y2 \t YInterval
                allLines.Add($"{currentLine}\t{textBox2.Text}\t{textBox3.Text}\t{textBox4.Text}\t{textBox5.Text}\t{textBox9.Text}");
                File.WriteAllLines(path, allLines);
            }
            catch (Exception ex) { MessageBox.Show("Error saving scale: " + ex.Message); }
        }

        /// <summary>
        /// Looks for the first row in scales.dat with at least six fields whose first field equals
        /// lineName and copies the five values into the scale text boxes. Returns true on a match;
        /// a missing file, a blank name, no match or any read error returns false and leaves the
        /// boxes unchanged.
        /// </summary>
        private bool LoadScale(string lineName)
        {
            string path = Path.Combine(DataDirectory, "scales.dat");
            if (!File.Exists(path) || string.IsNullOrWhiteSpace(lineName)) return false;
            
            try
            {
                var lines = File.ReadAllLines(path);
                foreach (var l in lines)
                {
                    var parts = l.Split('\t');
                    // The values are copied as text; they are only parsed when set_scale_fun runs.
                    if (parts.Length >= 6 && parts[0] == lineName)
                    {
                        textBox2.Text = parts[1];
                        textBox3.Text = parts[2];
                        textBox4.Text = parts[3];
                        textBox5.Text = parts[4];
                        textBox9.Text = parts[5];
                        return true;
                    }
                }
            }
            catch {}
            // Reached when no row matches or reading failed.
            return false;
        }

        /// <summary>
        /// This and UpdateStatusFault set the same statusStrip1.BackColor and coordinate label
        /// colour. The strip and the coordinate label take the colours of the active horizon or
        /// fault, and only go back to the control colour and black when neither is active.
        /// </summary>
        private void UpdateStatusHorizon()
        {
            // The status strip takes the horizon colour, and the text turns black or white by
            // perceived brightness: pure red (255,0,0) gives 0.299, so white text; yellow
            // (255,255,0) gives 0.886, so black text.
            if (activeHorizon != null)
            {
                statusStrip1.BackColor = activeHorizon.Color;
                // Determine contrasting text color (simple brightness check)
                float brightness = (activeHorizon.Color.R * 0.299f + activeHorizon.Color.G * 0.587f + activeHorizon.Color.B * 0.114f) / 255;
                // 0.5 is the cut-off; a brightness of exactly 0.5 picks white.
                Color textColor = brightness > 0.5f ? Color.Black : Color.White;
                
                toolStripStatusLabel1.ForeColor = textColor;
                lblHorizon.ForeColor = textColor;
                btnHorizonManager.ForeColor = textColor;
                lblActiveHorizon.ForeColor = textColor;

                lblActiveHorizon.Text = "        Active Horizon: " + activeHorizon.Name;
            }
            else
            {
                // The strip background and coordinate label are only reset when no fault is
                // active, so the fault's colours stay if it is the active one.
                if (activeFault == null)
                {
                    statusStrip1.BackColor = SystemColors.Control;
                    toolStripStatusLabel1.ForeColor = Color.Black;
                }
                lblHorizon.ForeColor = Color.Black;
                btnHorizonManager.ForeColor = Color.Black;
                lblActiveHorizon.ForeColor = Color.Black;

                lblActiveHorizon.Text = "        Active Horizon: None";
            }
            // Resets the coordinate readout to zero after each status change.
            UpdateStatusBarText(0, 0);
        }

        /// <summary>
        /// Fault counterpart of UpdateStatusHorizon, using the same brightness rule to pick the
        /// text colour.
        /// </summary>
        private void UpdateStatusFault()
        {
            if (activeFault != null)
            {
                statusStrip1.BackColor = activeFault.Color;
                float brightness = (activeFault.Color.R * 0.299f + activeFault.Color.G * 0.587f + activeFault.Color.B * 0.114f) / 255;
                Color textColor = brightness > 0.5f ? Color.Black : Color.White;

                toolStripStatusLabel1.ForeColor = textColor;
                lblFault.ForeColor = textColor;
                btnFaultManager.ForeColor = textColor;
                lblActiveFault.ForeColor = textColor;

                lblActiveFault.Text = "        Active Fault: " + activeFault.Name;
            }
            else
            {
                // Leaves the strip to the active horizon's colours when one is set.
                if (activeHorizon == null)
                {
                    statusStrip1.BackColor = SystemColors.Control;
                    toolStripStatusLabel1.ForeColor = Color.Black;
                }
                lblFault.ForeColor = Color.Black;
                btnFaultManager.ForeColor = Color.Black;
                lblActiveFault.ForeColor = Color.Black;

                lblActiveFault.Text = "        Active Fault: None";
            }
            UpdateStatusBarText(0, 0);
        }

        /// <summary>
        /// With set_scale true the readout shows two decimals, e.g. X: 167.50 Y: 1.85; otherwise
        /// the values are cut to integers.
        /// </summary>
        private void UpdateStatusBarText(float x, float y)
        {
            if (set_scale) // set_scale 代表是否已設定好比例尺
            {
                // float類型加上2位小數點
                toolStripStatusLabel1.Text = $"X: {x:0.00}  Y: {y:0.00}";
            }
            else
            {
                // 未設定比例尺時，一律不使用小數點
                toolStripStatusLabel1.Text = $"X: {(int)x}  Y: {(int)y}";
            }
        }

        // --- Shortcuts Handler ---
        private void Form45_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape ends everything in progress: the selection marker is hidden, both targets are
            // cleared and any unfinished segment is dropped. Its series stays in chart1 until
            // RefreshChartSeries removes series no segment owns.
            if (e.KeyCode == Keys.Escape)
            {
                // Markers are turned off so the old selection no longer shows its nodes.
                if (selectedSegment != null)
                {
                    // 隱藏舊節點, 清空變數
                    selectedSegment.ChartSeries.MarkerStyle = MarkerStyle.None;
                    selectedSegment = null;
                }
                
                // 2. Cancel Drawing / Deactivate Tools
                activeHorizon = null;
                // Both targets are cleared, so Digitize will refuse to start until a horizon or
                // fault is chosen again.
                activeFault = null;
                digitize_state = false; // Stop drawing mode
                currentSegment = null;  // Discard current drawing
                rubber_band_indicator = 0;
                
                // Reset Cursor if needed
                chart1.Cursor = Cursors.Arrow;
                
                // Refresh UI
                UpdateStatusHorizon();
                UpdateStatusFault();
                UpdateHorizonMenu();
                UpdateFaultMenu();
                return;
            }
            
            // 只有當有選中 Segment 時才處理 Delete
            if (e.KeyCode == Keys.Delete && selectedSegment != null)
            {
                // Removes the selected segment's series, then takes the segment out of the first
                // horizon or fault that holds it and saves that file only.
                if (MessageBox.Show("Delete selected segment?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    chart1.Series.Remove(selectedSegment.ChartSeries);
                    
                    // Try to remove from Horizon
                    bool removed = false;
                    // Horizons are searched before faults; a segment object is held by at most one
                    // owner in the code shown.
                    foreach(var h in total_horizons)
                    {
                        if (h.Segments.Contains(selectedSegment)) 
                        {
                            h.Segments.Remove(selectedSegment);
                            removed = true;
                            SaveHorizons();
                            break;
                        }
                    }
                    
                    // If not in horizon, try Fault
                    if (!removed)
                    {
                        // Only reached if no horizon held the segment.
                        foreach(var f in total_faults)
                        {
                            if (f.Segments.Contains(selectedSegment))
                            {
                                f.Segments.Remove(selectedSegment);
                                SaveFaults();
                                break;
                            }
                        }
                    }
                    
                    selectedSegment = null;
                    // Resyncs the series and legend; a horizon or fault left with no segments
                    // drops out of the legend.
                    RefreshChartSeries();
                }
            }
        }

        /// <summary>
        /// Switches clicks on the chart into label placement mode and fills the label panel with
        /// default text, font size 14 and position 38, 28 px. Set Scale is disabled while
        /// labelling.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {


            label_indicator=true;
            panel1.Enabled = true;
            Set_Scale_Btn.Enabled = false;
            button5.Enabled = false;
            // Index 0 is the "Horizontal" orientation item.
            comboBox1.SelectedIndex=0;
            textBox1.Text = "14";
            textBox14.Text = "38";
            textBox8.Text = "28";
            textBox7.Text = "NW";
        }

        /// <summary>
        /// Title positions are percentages of the chart, so the pixel inputs are divided by the
        /// chart size. Example: X 38 on 1333 px gives 2.85, and Y 28 on 804 px gives 3.48.
        /// Non-numeric text is reported, and then no title is added and Undo is left as it was.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            // The X and Y boxes hold mouse pixels, filled by chart clicks while labelling is on.
            try
            {
                string titleName = textBox7.Text;

                float X1, X2, width_chart;
                X1 = float.Parse(textBox14.Text);
                width_chart = chart1.Width;
                X2 = (X1 / width_chart) * 100;

                float Y1, Y2, height_chart;
                Y1 = float.Parse(textBox8.Text);
                height_chart = chart1.Height;
                Y2 = (Y1 / height_chart) * 100;

                float font_size = float.Parse(textBox1.Text);

                int selected_index = comboBox1.SelectedIndex;

                // The Title object is added to chart1 inside GetChartTitle; the return value is
                // not needed here.
                GetChartTitle(titleName,X2, Y2, font_size, selected_index);
                button3.Enabled = true;
            }
            catch (Exception ex) { MessageBox.Show("Error adding label: " + ex.Message); }
        }

        /// <summary>
        /// Creates a bold title at a fixed position given in percent of the chart, adds it to
        /// chart1.Titles and counts it in title_position. Orientation index 0 is horizontal, 1 is
        /// rotated 90 and any other value rotated 270.
        /// </summary>
        private Title GetChartTitle(string titleName, float x, float y, float font, int selected_index)
        {
            Title chartTitle1 = new Title();
            chartTitle1.Font = new System.Drawing.Font("Microsoft Sans Serif", font, FontStyle.Bold);

            // Only the title added while the count is 1 is red; after Set Scale that is the
            // line-name title, the second one added.
            if(title_position==1)
            {
                chartTitle1.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                chartTitle1.ForeColor = System.Drawing.Color.Black;
            }

            chartTitle1.BackColor  = System.Drawing.Color.White;
            chartTitle1.Text = titleName;
            chartTitle1.Position.Auto = false;

            // Index 3, used by Set Scale for the axis title, falls through to Rotated270.
            if(selected_index == 0)
            {
                chartTitle1.TextOrientation = TextOrientation.Horizontal;
            }
            else if(selected_index == 1)
            {
                chartTitle1.TextOrientation = TextOrientation.Rotated90;
            }
            else
            {
                chartTitle1.TextOrientation = TextOrientation.Rotated270;
            }

            // The title is added before its position is set; with Position.Auto off, the X and Y
            // below place its top-left corner.
            chart1.Titles.Add(chartTitle1);

            chartTitle1.Position.X = x;
            chartTitle1.Position.Y = y;
            // Undo relies on this count matching the number of titles in the collection.
            title_position = title_position + 1;

            return chartTitle1;
        }

        /// <summary>
        /// Removes the most recently added title. Undo disables itself when the count drops back to
        /// 2, the two titles Set Scale adds.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            // title_position - 1 is the index of the last added title, as long as titles are only
            // added through GetChartTitle.
            chart1.Titles.RemoveAt(title_position-1);
            title_position = title_position - 1;

            // Leaves the axis title and line-name title in place.
            if(title_position == 2)
            {
                button3.Enabled = false;
            }
        }

        /// <summary>
        /// Loads the chosen image as the chart area background, resets opacity, fixes the chart
        /// area layout and recomputes pixel bounds. The scale boxes and Set Scale are then enabled
        /// and a default line name is set, even when the dialog is cancelled.
        /// </summary>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // The filter lists only .jpg files.
            openFileDialog1.Filter = "Text File|*.jpg";
            openFileDialog1.Title = "Select any JPG File";

            // Everything inside this block needs an image; the steps after it run either way.
            if(openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The image is scaled into the chart area's background, so the area's size decides
                // where image pixels land.
                ChartArea area = chart1.ChartAreas[0];

                // Image.FromFile keeps the file open for the life of the image. The 32-bit copy
                // lets the opacity's alpha apply to a JPEG's pixels under Mono too.
                originalBackgroundImage = new Bitmap(Image.FromFile(openFileDialog1.FileName));
                
                // Reset Opacity to 100%
                if (trackBarOpacity != null) trackBarOpacity.Value = 100;
                
                // Builds the first background bitmap at full opacity and sets it as the chart
                // area's back image.
                UpdateBackgroundImageOpacity();

                // Layout Stabilization
                area.BackImageAlignment = ChartImageAlignmentStyle.Center;
                area.BackImageWrapMode = System.Windows.Forms.DataVisualization.Charting.ChartImageWrapMode.Scaled;
                area.BackColor = Color.Transparent;
                // The area fills 90% × 95% of the chart from its top-left corner, leaving room on
                // the right for the legend.
                area.Position.X = 0; area.Position.Y = 0; area.Position.Width = 90; area.Position.Height = 95;
                // The inner plot fills 88% × 82% of the area, starting 8.5% from its left and 13%
                // from its top; these values give the pixel bounds worked out in
                // UpdatePixelConstants.
                area.InnerPlotPosition.X = 8.5f; area.InnerPlotPosition.Y = 13; area.InnerPlotPosition.Width = 88; area.InnerPlotPosition.Height = 82;
                
                // Needed because the positions just changed and mouse conversions use the cached
                // bounds.
                UpdatePixelConstants();
            }

            // The scale inputs open for editing; Digitize locks them again later.
            textBox2.Enabled = true;
            textBox3.Enabled = true;
            textBox4.Enabled = true;
            textBox5.Enabled = true;
            textBox9.Enabled = true;
            Set_Scale_Btn.Enabled=true;

            // 設定預設的 Line Name
            textBox6.Text = "OX-PBJ-04";
            // Setting textBox6 already runs LoadScale through its TextChanged handler, and this
            // call loads the same row again.
            LoadScale(textBox6.Text);
        }

        /// <summary>
        /// Makes a copy of the original image with its alpha scaled by the track bar value and
        /// swaps it in under a new unique name. The previous copy is removed and disposed only
        /// after the area points to the new one.
        /// </summary>
        private void UpdateBackgroundImageOpacity()
        {
            if (originalBackgroundImage == null) return;

            // Track bar 0-100 maps to opacity 0.0-1.0; a missing track bar counts as 100.
            float opacity = (trackBarOpacity != null ? trackBarOpacity.Value : 100) / 100f;
            Bitmap bmp = new Bitmap(originalBackgroundImage.Width, originalBackgroundImage.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Matrix33 multiplies each pixel's alpha, e.g. 0.4 keeps 40% of it; the other
                // entries stay identity, so colours are unchanged.
                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix { Matrix33 = opacity };
                using (System.Drawing.Imaging.ImageAttributes imgAttr = new System.Drawing.Imaging.ImageAttributes())
                {
                    imgAttr.SetColorMatrix(colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
                    // Drawn at the original size, so only the alpha changes.
                    g.DrawImage(originalBackgroundImage, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, originalBackgroundImage.Width, originalBackgroundImage.Height, GraphicsUnit.Pixel, imgAttr);
                }
            }

            // A fresh GUID name per change means the chart never sees two images under one name.
            string newName = "BgImage_" + Guid.NewGuid();
            chart1.Images.Add(new NamedImage(newName, bmp));
            chart1.ChartAreas[0].BackImage = newName;

            // The old image is removed after the area stops using it, so the chart never points to
            // a disposed bitmap.
            if (!string.IsNullOrEmpty(currentBgImageName))
            {
                var oldImg = chart1.Images.FirstOrDefault(i => i.Name == currentBgImageName);
                if (oldImg != null) { chart1.Images.Remove(oldImg); oldImg.Image.Dispose(); }
            }
            currentBgImageName = newName;

            // Horizontal Lines
            UpdateHorizontalGridLines(opacity < 0.5);
        }

        /// <summary>
        /// Puts horizontal strip lines on the Y axis at each interval step strictly between the two
        /// scale values. Example with 0.5, 3.2 and interval 0.5: the start is 0.5, which is skipped
        /// as an edge, then lines go at 1.0, 1.5, 2.0, 2.5 and 3.0.
        /// </summary>
        private void UpdateHorizontalGridLines(bool show)
        {
            if (chart1.ChartAreas.Count == 0) return;
            Axis ax = chart1.ChartAreas[0].AxisY;
            ax.StripLines.Clear();

            if (show)
            {
                // The range is ordered here, so a reversed scale gives the same lines.
                float p1 = Math.Min(y_min, y_max), p2 = Math.Max(y_min, y_max), interval;
                // A blank, non-numeric, zero or negative interval falls back to 0.5, which keeps
                // the loop finite.
                if (!float.TryParse(textBox9.Text, out interval) || interval <= 0) interval = 0.5f;
                // Rounds down to a multiple of the interval and steps up once if that falls below
                // the range, e.g. 0.7 with 0.5 gives 0.5, then 1.0.
                float start = (float)Math.Floor(p1 / interval) * interval;
                if (start < p1) start += interval;
                for (float v = start; v <= p2; v += interval)
                {
                    // Lines within 0.001 of either edge are skipped, since the axis border is
                    // already there.
                    if (Math.Abs(v - p1) < 0.001f || Math.Abs(v - p2) < 0.001f) continue;
                    // Interval 0 and width 0 give a single line at IntervalOffset rather than a
                    // repeating band.
                    StripLine sl = new StripLine { IntervalOffset = v, Interval = 0, StripWidth = 0, BorderColor = Color.Silver, BorderWidth = 1 };
                    ax.StripLines.Add(sl);
                }
            }
        }

        /// <summary>
        /// Each scroll rebuilds the background copy and the grid lines.
        /// </summary>
        private void trackBarOpacity_Scroll(object sender, EventArgs e)
        {
            UpdateBackgroundImageOpacity();
        }

        /// <summary>
        /// Reads the scale from the text boxes, sets axis limits and reversal, reloads stored
        /// horizons and faults when an image is loaded, places the corner markers and saves the
        /// scale for the current line name. Errors are only shown once the form is visible, so
        /// failures during construction are silent.
        /// </summary>
        private void set_scale_fun()
        {
           

            try
            {
                // These are set before the empty-box check, so Digitize and Start Labelling turn
                // on even when the scale is not applied.
                set_scale = true;
                digitize_Btn.Enabled = true;
                button5.Enabled = true;

                // 1. 檢查輸入框是否為空 (避免視窗初始化時報錯)
                if (string.IsNullOrWhiteSpace(textBox2.Text) ||
                    string.IsNullOrWhiteSpace(textBox3.Text) ||
                    string.IsNullOrWhiteSpace(textBox4.Text) ||
                    string.IsNullOrWhiteSpace(textBox5.Text))
                {
                    return;
                }

                // Parse failures jump to the catch; the earlier field values stay as they were.
                scalex1 = float.Parse(textBox2.Text);
                scalex2 = float.Parse(textBox3.Text);
                scaley1 = float.Parse(textBox4.Text);
                scaley2 = float.Parse(textBox5.Text);


                // In both branches x_min takes the first value and x_max the second; only xreverse
                // changes. Example: 243 then 92 gives xreverse true, so the axis shows 243 on the
                // left.
                if (scalex1 < scalex2)
                {
                    x_min = scalex1;
                    x_max = scalex2;
                    xreverse = false;  // X increases left to right
                }
                else
                {
                    x_max = scalex2;
                    x_min = scalex1;
                    xreverse = true;   // X decreases left to right (need axis reversal)
                }

                // y_min always takes the first value and y_max the second. The first value is
                // shown at the top, so yreverse is true when it is the smaller one.
                if (scaley1 < scaley2)  // scaley1 lower value, scaley2 higher value
                {
                    y_min = scaley1;
                    y_max = scaley2;
                    yreverse = true;  // Y正向向下 (Value increases downward on screen)
                }
                else
                {
                    y_max = scaley2;
                    y_min = scaley1;
                    yreverse = false; // Y正向向上 (Standard View)
                }
                
                // Load existing data if Scale is fixed (identified by background image)
                if (originalBackgroundImage != null)
                {
                    // Reloads from file, so any unsaved in-memory points are replaced by what was
                    // last saved for this line name.
                    LoadHorizons();
                    LoadFaults();
                }

                // The two markers sit at opposite corners of the scale range, one at each extreme
                // of both axes.
                chart1.Series["Series1"].Points.Clear();
                
                // Add corner points to establish axis boundaries
                chart1.Series["Series1"].Points.AddXY(x_min, y_max);  // Top-left
                chart1.Series["Series1"].Points.AddXY(x_max, y_min);  // Bottom-right

                // Applies the limits, reversal, labels and frame to the axes.
                chart_minmax_update(chart1);

                // 重新計算坐標軸，確保反轉邏輯立即生效並符合 Chart 渲染
                chart1.ChartAreas[0].RecalculateAxesScale();

                // 強制重繪圖表
                chart1.Invalidate();
                // Invalidate plus Update repaints at once, so the new axes show before the scale
                // is saved.
                chart1.Update();
                
                // SAVE SCALE PERSISTENCE
                SaveScale();
            }
            catch (Exception ex)
            {
                // During construction the form is not yet visible, so startup errors are not
                // shown.
                if (this.Visible == true)
                {
                    MessageBox.Show("Error setting scale or loading data: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Applies the scale, clears all titles and adds two new ones: a rotated axis title on the
        /// left side and the line name centred near the top. After this title_position is 2, the
        /// level at which Undo stops.
        /// </summary>
        private void Set_Scale_Btn_Click(object sender, EventArgs e)
        {
            // If the scale fails, the titles below are still rebuilt.
            set_scale_fun();

            // Resetting the counter and clearing titles together keeps the index used by Undo
            // correct.
            title_position = 0;
            // The count restarts, so the titles of an earlier Set Scale go too.
            chart1.Titles.Clear();

            // X軸標題
            string titleName = "Time (sec)";
            float X1, X2, width_chart;
            X1 = 43; 
            width_chart = chart1.Width;
            // Pixel offsets become percent of the chart: 43 px on a 1333 px chart is about 3.23%,
            // and 402 px on 804 px is 50%.
            X2 = (X1 / width_chart) * 100;

            float Y1, Y2, height_chart;
            Y1 = 402;
            height_chart = chart1.Height;
            Y2 = (Y1 / height_chart) * 100;

            float font_size = 14;

            // Any index other than 0 or 1 means Rotated270 in GetChartTitle.
            int selected_index = 3; 

            GetChartTitle(titleName, X2, Y2, font_size, selected_index);

            titleName = textBox6.Text; // 預設為Line Name
            // 666 px on a 1333 px chart is about 49.96%, near the horizontal middle.
            X2 = (666 / width_chart) * 100;
            Y1 = 43;
            height_chart = chart1.Height;
            Y2 = (Y1 / height_chart) * 100;
            font_size = 19;
            // Setting the combo box also keeps the label panel's orientation in step with this
            // horizontal title.
            comboBox1.SelectedIndex = 0;
            selected_index = comboBox1.SelectedIndex;

            GetChartTitle(titleName, X2, Y2, font_size, selected_index);
        }

        /// <summary>
        /// Starts a point drag when the press hits a data point outside digitize mode. It records
        /// the point, its index and the segment that owns the hit series, searching horizons and
        /// then faults.
        /// </summary>
        private void chart1_MouseDown(object sender, MouseEventArgs e)
        {
            // If drawing mode is active, ignore dragging logic
            if (digitize_state) return;

            // Check for HitTest
            HitTestResult hit = chart1.HitTest(e.X, e.Y);
            // Only a hit on a point starts a drag; a hit on a line between points does not.
            if (hit.ChartElementType == ChartElementType.DataPoint)
            {
                // Found a point, start potential drag
                draggedPoint = hit.Series.Points[hit.PointIndex];
                // The series index doubles as the segment's list index, which holds because points
                // are added to both in the same order.
                draggedPointIndex = hit.PointIndex;
                
                // Find corresponding Segment per Horizon
                foreach (var h in total_horizons)
                {
                    foreach(var seg in h.Segments)
                    {
                        if (seg.ChartSeries == hit.Series)
                        {
                            draggedSegment = seg;
                            break;
                        }
                    }
                    // Stops at the first owner found, since a series belongs to one segment.
                    if (draggedSegment != null) break;
                }
                
                // If not found in Horizons, search in Faults
                if (draggedSegment == null)
                {
                    foreach (var f in total_faults)
                    {
                        foreach(var seg in f.Segments)
                        {
                            if (seg.ChartSeries == hit.Series)
                            {
                                draggedSegment = seg;
                                break;
                            }
                        }
                        if (draggedSegment != null) break;
                    }
                }
            }
        }

        /// <summary>
        /// Ends any drag and saves the file of the dragged segment: faults.dat for a fault's,
        /// else horizons.dat.
        /// </summary>
        private void chart1_MouseUp(object sender, MouseEventArgs e)
        {
            if (draggedPoint != null)
            {
                 // Decides which file to save before the fields are cleared, since draggedSegment
                 // is needed to tell a fault from a horizon.
                 bool faultDragged = total_faults.Any(f => f.Segments.Contains(draggedSegment));
                 draggedPoint = null;
                 draggedSegment = null;
                 draggedPointIndex = -1;
                 // Save changes linked to chart data
                 if (faultDragged) SaveFaults(); else SaveHorizons();
             }
        }
        



        
        /// <summary>
        /// In label mode a click copies its pixel position into the label X/Y boxes. In digitize
        /// mode it adds a point to the current segment, creating it on the first click. Otherwise
        /// it selects the clicked segment and makes its owner active.
        /// </summary>
        private void chart1_MouseClick(object sender, MouseEventArgs e)
        {
            // Label capture runs before the other modes, so one click can also add a point or
            // select.
            if (label_indicator)
            {
                textBox14.Text = e.X.ToString();
                textBox8.Text = e.Y.ToString();
            }

            // Clicks without an active horizon or fault add nothing in digitize mode.
            if (digitize_state)
            {
                // Digitizing Mode
                 if (activeHorizon != null || activeFault != null) // Need a target
                 {
                     // Turns on the rubber band from this point to the cursor.
                     rubber_band_indicator = 1;
                     
                     float converted_x = xconversion(e.X);
                     float converted_y = yconversion(e.Y);
                     
                     // First point? Create new Segment
                     if (currentSegment == null)
                     {
                         // The new segment is not added to any owner yet; the double-click handler
                         // attaches it.
                         currentSegment = new Segment();
                         string parentName = activeHorizon != null ? activeHorizon.Name : activeFault.Name;
                         string baseName = parentName + "_Seg_";
                         // Names are parent_Seg_N, starting at the owner's segment count + 1.
                         // Example: a horizon H1 with 2 segments tries "H1_Seg_3", and if a series
                         // has that name, "H1_Seg_4".
                         int counter = (activeHorizon != null ? activeHorizon.Segments.Count : activeFault.Segments.Count) + 1;
                         
                         string finalName = baseName + counter;
                         // Ensure uniqueness globally in chart1.Series
                         while(chart1.Series.Any(ser => ser.Name == finalName))
                         {
                             // The chart rejects two series with the same name, so the counter
                             // steps up until the name is free.
                             counter++;
                             finalName = baseName + counter;
                         }
                         currentSegment.Name = finalName;
                         
                         Series s = new Series(currentSegment.Name);
                         s.ChartType = SeriesChartType.Spline; 
                         s.BorderWidth = (int)numericUpDown1.Value; // Dynamic Thickness
                         // The owner colour is set first, then the series is made transparent once
                         // added, because PostPaint draws the line.
                         s.Color = activeHorizon != null ? activeHorizon.Color : activeFault.Color; 
                         
                         try
                         {
                             chart1.Series.Add(s);
                             // Transparent so only the PostPaint drawing is seen while the series
                             // still takes hit tests.
                             s.Color = Color.Transparent;
                         }
                         catch(Exception ex)
                         {
                             // Handle duplicate names just in case
                             MessageBox.Show("Error adding series: " + ex.Message);
                             currentSegment = null; // Reset
                             return;
                         }
                         // Linking here lets RefreshChartSeries and DrawAllLines reach the series
                         // through the segment.
                         currentSegment.ChartSeries = s;
                         // Legend entries are handled by the custom legend
                         s.IsVisibleInLegend = false;
                     }
                     
                     // Add Point to current Segment
                     currentSegment.X.Add(converted_x);
                     currentSegment.Y.Add(converted_y);
                     currentSegment.ChartSeries.Points.AddXY(converted_x, converted_y);
                     
                     // Remembered as pixels, so the rubber band draws without converting back.
                     first_point_X = e.X; // Used for rubber band
                     first_point_Y = e.Y;
                     
                     UpdateStatusBarText(converted_x, converted_y);
                     // The Segment will be added to 'activeHorizon.Segments' only on Double Click (Finish)
                 }
            }
            else
            {
                // Not Digitizing - Check for Selection
                HitTestResult hit = chart1.HitTest(e.X, e.Y);
                // A hit on any part of a series counts, not only on its points.
                if (hit.ChartElementType == ChartElementType.DataPoint || hit.Series != null)
                {
                    // Deselect previous
                    if (selectedSegment != null)
                        selectedSegment.ChartSeries.MarkerStyle = MarkerStyle.None;
                        
                    // Find matched Segment across all Horizons
                    bool found = false;
                    // The first owner found wins, and the method returns at once after updating
                    // the status and menus.
                    foreach(var h in total_horizons)
                    {
                        foreach(var s in h.Segments)
                        {
                            if (s.ChartSeries == hit.Series)
                            {
                                selectedSegment = s;
                                SetupSelectedMarker();
                                found = true;
                                // Set this horizon as active on selection
                                activeHorizon = h; 
                                activeFault = null;
                                UpdateStatusHorizon();
                                UpdateStatusFault();
                                UpdateHorizonMenu();
                                UpdateFaultMenu();
                                return;
                            }
                        }
                    }
                    if (!found)
                    {
                         // Only searched when no horizon owns the clicked series.
                         foreach(var f in total_faults)
                         {
                             foreach(var s in f.Segments)
                             {
                                 if (s.ChartSeries == hit.Series)
                                 {
                                     selectedSegment = s;
                                     SetupSelectedMarker();
                                     found = true;
                                     // Set Fault Active
                                     activeFault = f;
                                     activeHorizon = null;
                                     UpdateStatusFault();
                                     UpdateStatusHorizon();
                                     UpdateFaultMenu();
                                     UpdateHorizonMenu();
                                     return;
                                 }
                             }
                         }
                    }
                }
                else
                {
                    // Clicked matching nothing -> Deselect
                    if (selectedSegment != null)
                    {
                         // A click on empty chart space clears the selection and hides its
                         // markers.
                         selectedSegment.ChartSeries.MarkerStyle = MarkerStyle.None;
                         selectedSegment = null;
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows the selected segment's nodes as large light-green circles with a black border;
        /// MarkerStyle None hides them again.
        /// </summary>
        private void SetupSelectedMarker()
        {
            if (selectedSegment == null) return;
            selectedSegment.ChartSeries.MarkerStyle = MarkerStyle.Circle;
            selectedSegment.ChartSeries.MarkerSize = 12; // Existing nodes larger
            selectedSegment.ChartSeries.MarkerColor = Color.LightGreen;
            selectedSegment.ChartSeries.MarkerBorderWidth = 1;
            selectedSegment.ChartSeries.MarkerBorderColor = Color.Black;
        }

        /// <summary>
        /// Maps a mouse pixel X linearly across the inner plot: the left edge gives x_min and the
        /// right edge x_max. Example with bounds 101.97 to 1157.71 and scale 92 to 243: pixel
        /// 629.84 gives 92 + 151 × 0.5 = 167.5.
        /// </summary>
        public float xconversion(float x)
        {


            float x_firstvalue = x_min;
            float x_secondvalue = x_max;
            // The pixel names are crossed with the values, but the formula still puts x_min at the
            // left edge.
            float x_firstpixel = global_e_xmax;
            float x_secondpixel = global_e_xmin;

            // A zero-width plot, e.g. before layout, returns x_min instead of dividing by zero.
            if (Math.Abs(x_firstpixel - x_secondpixel) < 0.001f) return x_firstvalue;

            // Slope is value span over pixel span, applied to the distance from the left edge.
            return (x_secondvalue - x_firstvalue) / (x_firstpixel - x_secondpixel) * (x - x_secondpixel) + x_firstvalue;
        }

        /// <summary>
        /// Maps a mouse pixel Y to a data value linearly across the inner plot area: the top edge
        /// gives y_min and the bottom edge gives y_max.
        /// </summary>
        public float yconversion(float y)
        {


            float y_firstvalue = y_min;
            float y_secondvalue = y_max;
            float y_firstpixel = global_e_ymin;
            float y_secondpixel = global_e_ymax;

            // A zero-height plot returns y_min instead of dividing by zero.
            if (Math.Abs(y_secondpixel - y_firstpixel) < 0.001f) return y_firstvalue;

            // In both views y_min is at the top and y_max at the bottom (the axis is reversed
            // only when y_min is the smaller value). Example with the default layout on an
            // 804 px tall chart: plot top about 99.29 and bottom about 725.61 give 0.5 at the
            // top. The midpoint 412.45 maps to 0.5 + 2.7 × 0.5 = 1.85.
            return (y - y_firstpixel) / (y_secondpixel - y_firstpixel) * (y_secondvalue - y_firstvalue) + y_firstvalue;
        }

        /// <summary>
        /// Sets axis limits, interval, labels, ticks and a 2-px black frame on all four sides, then
        /// refreshes the grid lines. The limits always go smaller-to-larger with IsReversed
        /// choosing the direction, so screen order matches xconversion and yconversion.
        /// </summary>
        private void chart_minmax_update(Chart chart)
        {
            // X 軸設定
            if (xreverse==true)
            {
                // When reversed, x_max holds the smaller value, so it becomes the axis minimum.
                chart.ChartAreas[0].AxisX.Minimum = x_max;
                chart.ChartAreas[0].AxisX.Maximum = x_min;
                // Ten X intervals over the range, e.g. 243 to 92 gives 15.1.
                chart.ChartAreas[0].AxisX.Interval = (x_min - x_max) / 10; 
                chart.ChartAreas[0].AxisX.IsReversed = true;
            }
            else
            {
                chart.ChartAreas[0].AxisX.Minimum = x_min;
                chart.ChartAreas[0].AxisX.Maximum = x_max;
                chart.ChartAreas[0].AxisX.Interval = (x_max - x_min) / 10; 
                chart.ChartAreas[0].AxisX.IsReversed = false;
            }
            chart.ChartAreas[0].AxisX.LabelStyle.Format = "{0}"; 
            chart.ChartAreas[0].AxisX.LabelStyle.Font = new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold);
            chart.ChartAreas[0].AxisX.LabelStyle.ForeColor = System.Drawing.Color.Black;

            // Y 軸設定
            float sy = 0.5f;
            // Same fallback as the grid lines: a bad or non-positive interval becomes 0.5.
            if (!float.TryParse(textBox9.Text, out sy) || sy <= 0f) sy = 0.5f; // 通用解析
            
            if (yreverse == true)
            {
                // When reversed, y_min is the smaller value, and IsReversed puts it at the top.
                chart.ChartAreas[0].AxisY.Minimum = y_min;
                chart.ChartAreas[0].AxisY.Maximum = y_max;
                chart.ChartAreas[0].AxisY.Interval = sy;
                chart.ChartAreas[0].AxisY.IsReversed = true;
            }
            else
            {
                // Here y_max holds the smaller value, so it is the minimum, drawn at the bottom on
                // a normal axis.
                chart.ChartAreas[0].AxisY.Minimum = y_max;
                chart.ChartAreas[0].AxisY.Maximum = y_min;
                chart.ChartAreas[0].AxisY.Interval = sy;
                chart.ChartAreas[0].AxisY.IsReversed = false;
            }
            chart.ChartAreas[0].AxisY.LabelStyle.Format = "{0:0.##}";
            chart.ChartAreas[0].AxisY.LabelStyle.Font = new System.Drawing.Font("Arial", 11, System.Drawing.FontStyle.Bold);
            chart.ChartAreas[0].AxisY.LabelStyle.ForeColor = System.Drawing.Color.Black;

            chart.ChartAreas[0].AxisX.LabelStyle.Enabled = true;

            chart.ChartAreas[0].AxisX.Enabled = AxisEnabled.True;
            chart.ChartAreas[0].AxisY.Enabled = AxisEnabled.True;

            chart.ChartAreas[0].AxisX.MajorTickMark.Enabled = true;
            chart.ChartAreas[0].AxisY.MajorTickMark.Enabled = true;
            chart.ChartAreas[0].AxisX.MajorTickMark.LineColor = Color.Black;
            chart.ChartAreas[0].AxisY.MajorTickMark.LineColor = Color.Black;

            // 進行直接的框線粗細加粗
            chart.ChartAreas[0].AxisX.LineWidth = 2;
            // Primary axis lines at 2 px; the secondary axes below close the other two sides.
            chart.ChartAreas[0].AxisY.LineWidth = 2;

            // 把對面兩個虛擬軸改為實線且加粗，充分閉合邊框
            chart.ChartAreas[0].AxisX2.LineWidth = 2;
            chart.ChartAreas[0].AxisY2.LineWidth = 2;

            chart.ChartAreas[0].BorderWidth = 2;
            chart.ChartAreas[0].BorderColor = Color.Black;
            chart.ChartAreas[0].BorderDashStyle = ChartDashStyle.Solid;

            // Keep gridlines consistent with the visibility heuristic of the background image
            float opacity = (trackBarOpacity != null ? trackBarOpacity.Value : 100) / 100f;
            UpdateHorizontalGridLines(opacity < 0.5);
        }

        /// <summary>
        /// A double-click in digitize mode finishes the current segment: it joins the active
        /// horizon or fault, that file is saved and the menu refreshed. Digitize mode stays on, so
        /// the next click starts a new segment.
        /// </summary>
        private void chart1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (digitize_state)
            {
                if (currentSegment != null)
                {
                    // Finish Segment
                    if (activeHorizon != null)
                    {
                        // Only here does the segment become part of the owner's list, and so part
                        // of saving, painting and legend checks.
                        activeHorizon.Segments.Add(currentSegment);
                        SaveHorizons();
                        UpdateHorizonMenu(); // Update Menu Immediately
                    }
                    else if (activeFault != null)
                    {
                        activeFault.Segments.Add(currentSegment);
                        SaveFaults();
                        UpdateFaultMenu(); // Update Menu Immediately
                    }

                    // Clearing the segment and rubber band makes the next click start a fresh
                    // segment.
                    currentSegment = null;
                    rubber_band_indicator = 0;
                    UpdateCustomLegend(); // Sync legend
                }
            }
        }

        /// <summary>
        /// The help form is shown modally and disposed when it closes.
        /// </summary>
        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (CrossSection_HelpForm helpForm = new CrossSection_HelpForm())
            {
                helpForm.Owner = this;
                helpForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Always updates the coordinate readout. While a point is dragged it moves that point in
        /// both the series and the segment lists; in digitize mode it draws a temporary rubber-band
        /// line from the last point to the cursor.
        /// </summary>
        private void chart1_MouseMove(object sender, MouseEventArgs e)
        {
            float converted_x = xconversion(e.X);
            float converted_y = yconversion(e.Y);

            UpdateStatusBarText(converted_x, converted_y);

            // Dragging Logic
            if (draggedPoint != null && draggedSegment != null && draggedPointIndex != -1)
            {
                // The chart point and the segment lists are updated together, so painting, which
                // reads the lists, follows the drag.
                draggedPoint.XValue = converted_x;
                draggedPoint.YValues[0] = converted_y;
                
                // The same index addresses the segment lists as the series points.
                draggedSegment.X[draggedPointIndex] = converted_x;
                draggedSegment.Y[draggedPointIndex] = converted_y;
                
                // Refresh repaints at once, so PostPaint redraws the dragged line while the mouse
                // moves.
                chart1.Refresh();
                return;
            }

            // Rubber Band
            using (Graphics g = chart1.CreateGraphics())
            {
                // The rubber band takes the active target's colour, or blue when there is none.
                Color currentLineColor = Color.Blue;
                if (activeHorizon != null) currentLineColor = activeHorizon.Color;
                else if (activeFault != null) currentLineColor = activeFault.Color;
                
                using (Pen p = new Pen(currentLineColor, 3))
                {
                    if (digitize_state && (activeHorizon != null || activeFault != null))
                    {
                         // Drawn only after a first point exists in this segment.
                         if (rubber_band_indicator == 1)
                         {
                             using (Brush brush = new SolidBrush(currentLineColor))
                             {
                                 g.FillEllipse(brush, first_point_X - 3, first_point_Y - 3, 6, 6);
                             }
                             // The refresh wipes the previous rubber band, then the new line is
                             // drawn straight onto the screen; it is not part of the chart and
                             // vanishes on the next repaint.
                             chart1.Refresh();
                          
                             // Drawn after Refresh so the repaint does not cover it.
                             g.DrawLine(p, first_point_X, first_point_Y, e.X, e.Y);                           
                         }
                    }
                }
            }
        }

        /// <summary>
        /// Enters digitize mode for the active horizon or fault, locks the scale inputs and Set
        /// Scale, and switches to a cross cursor. The scale must stay fixed here because stored
        /// points depend on it.
        /// </summary>
        private void Digitize_Btn_Click(object sender, EventArgs e)
        {
            // Digitizing needs a target, since each segment is attached to an owner on
            // double-click.
            if (activeHorizon == null && activeFault == null)
            {
                MessageBox.Show("Please add or select a horizon or fault first.");
                return;
            }
            // The scale is locked while points are added in its units.
            textBox2.Enabled = false;
            textBox3.Enabled = false;
            textBox4.Enabled = false;
            textBox5.Enabled = false;
            Set_Scale_Btn.Enabled = false;

            digitize_state = true;
            currentSegment = null; // Ready for new
            rubber_band_indicator = 0;
            chart1.Cursor = Cursors.Cross;
            // Counted on each press; nothing shown reads it.
            digitize_count++;
        }

        /// <summary>
        /// Paints the layer fills and then every traced line over the inner plot area, only for the
        /// ChartArea element. Segment series are transparent, so what the user sees as horizons and
        /// faults comes from here. Nothing is painted here while there is no horizon and no fault.
        /// </summary>
        private void Chart1_PostPaint(object sender, ChartPaintEventArgs e)
        {
            // The handler runs for each chart element; it only paints once per ChartArea pass.
            if (!(e.ChartElement is ChartArea) || (total_horizons.Count == 0 && total_faults.Count == 0)) return;

            // Drawing uses the chart's own Graphics, so it lands over the series and background in
            // the same paint.
            ChartArea ca = (ChartArea)e.ChartElement;
            Graphics g = e.ChartGraphics.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // --- 1. Define Clipping Region (Inner Plot Area) ---
            float axX1 = (float)ca.AxisX.ValueToPixelPosition(ca.AxisX.Minimum);
            // The axis limits are converted to pixels and ordered with Min/Abs, so the clip is
            // right whether an axis is reversed or not.
            float axX2 = (float)ca.AxisX.ValueToPixelPosition(ca.AxisX.Maximum);
            float axY1 = (float)ca.AxisY.ValueToPixelPosition(ca.AxisY.Minimum);
            float axY2 = (float)ca.AxisY.ValueToPixelPosition(ca.AxisY.Maximum);

            RectangleF innerArea = new RectangleF(
                Math.Min(axX1, axX2), 
                Math.Min(axY1, axY2), 
                Math.Abs(axX2 - axX1), 
                Math.Abs(axY2 - axY1)
            );

            // Save original clip and apply new one
            Region oldClip = g.Clip;
            // Clipping to the inner plot keeps fills and lines from spilling over axes and labels.
            g.SetClip(innerArea);

            // --- 2. Collect Critical X-Coordinates ---
            var criticalX = new List<float>();

            // Horizons Segment Boundaries
            foreach(var h in total_horizons)
            {
                foreach(var seg in h.Segments)
                {
                    // Each step between two points adds its start and 9 points between, and the
                    // segment's last X is added once at the end. Example: X 0 and 10 give 0, 1, 2,
                    // …, 9 and 10.
                    if (seg.X.Count >= 1)
                    {
                        // With one point the loop is skipped and only that X is added.
                        for (int i = 0; i < seg.X.Count - 1; i++)
                        {
                            float p1 = seg.X[i];
                            float p2 = seg.X[i + 1];
                            
                            // 加入起點
                            criticalX.Add(p1);
                            
                            // Add intermediate points for better curve accuracy (10 subdivisions)
                            for (int step = 1; step < 10; step++)
                            {
                                // Finer steps let the band edges follow each horizon between its
                                // own nodes.
                                criticalX.Add(p1 + (p2 - p1) * step / 10f);
                            }
                        }
                        // 加入最後一個端點 (確保線条画到底)
                        criticalX.Add(seg.X.Last());
                    }
                }
            }

            // Include fault X coordinates
            foreach(var f in total_faults)
            {
                foreach(var seg in f.Segments)
                {
                    // Fault X values are added so bands break or bend where faults lie.
                    criticalX.AddRange(seg.X);
                }
            }

            // Find Fault-Horizon Intersections for boundaries
            foreach(var h in total_horizons)
            {
                // Each horizon's points from all segments are merged and sorted by X, so bands
                // treat a horizon as one line.
                var horizonPoints = GetAllPointsSorted(h);
                foreach (var f in total_faults)
                {
                    // Only the first crossing found per fault and horizon is added.
                    var intersect = GetFaultIntersection(f, horizonPoints);
                    if (intersect.HasValue)
                    {
                        criticalX.Add(intersect.Value.X);
                    }
                }
            }

            // Sort and Unique
            criticalX = criticalX.Distinct().OrderBy(x => x).ToList();

            // --- 3. Fill Areas Between Adjacent Horizons ---
            var currentPolygons = new Dictionary<string, List<PointF>[]>(); 
            // Remembers the upper horizon of each open band so its fill style and colours are used
            // when drawing.
            var lastHorizons = new Dictionary<string, Horizon>();

            // Sweep from left to right over criticalX. At each x the horizons defined there are
            // sorted by interpolated Y value from the top of the plot down (ascending on a
            // reversed Y axis, descending otherwise), and each neighbouring pair becomes a
            // top/bottom band. The band takes its fill from the upper member of the pair. A band's
            // polygon keeps growing while the pair stays adjacent, and it is drawn as soon as an x
            // comes where the pair is missing.
            foreach (float x in criticalX)
            {
                // 取得此 X 交叉的所有 Horizon 並依 Y 排序
                var activeHorizons = total_horizons
                    .Select(h => new { Hor = h, Y = GetInterpolatedY(GetAllPointsSorted(h), x) })
                    .Where(val => val.Y != null)
                    .OrderBy(val => ca.AxisY.IsReversed ? val.Y.Value : -val.Y.Value)
                    .Select(val => val.Hor)
                    .ToList();

                // Keys seen at this X; any open band missing from it is closed below.
                HashSet<string> activeKeysAtThisX = new HashSet<string>();

                for (int i = 0; i < activeHorizons.Count - 1; i++)
                {
                    var hTop = activeHorizons[i];
                    // A band is filled only from an upper horizon with a fill style; a None
                    // horizon leaves the gap below it empty.
                    if (hTop.FillStyle == HorizonFillStyle.None) continue;

                    var hBottom = activeHorizons[i + 1];
                    // The key is built from both horizons' hash codes, so the same pair in the
                    // same order keeps extending one polygon.
                    string pairKey = hTop.GetHashCode() + "-" + hBottom.GetHashCode();
                    
                    var yTop = GetInterpolatedY(GetAllPointsSorted(hTop), x);
                    var yBottom = GetInterpolatedY(GetAllPointsSorted(hBottom), x);
                    
                    // Both values come from the same interpolation that picked these horizons, so
                    // this is a second guard.
                    if (!yTop.HasValue || !yBottom.HasValue) continue;

                    // A new band starts with empty top and bottom edges the first time the pair is
                    // adjacent.
                    if (!currentPolygons.ContainsKey(pairKey))
                    {
                        currentPolygons[pairKey] = new List<PointF>[] {
                            new List<PointF>(), // Top edge
                            new List<PointF>()  // Bottom edge
                        };
                        lastHorizons[pairKey] = hTop;
                    }

                    currentPolygons[pairKey][0].Add(new PointF(x, yTop.Value));
                    currentPolygons[pairKey][1].Add(new PointF(x, yBottom.Value));
                    activeKeysAtThisX.Add(pairKey);
                }

                // Close out matches that ended at this X
                foreach(var key in currentPolygons.Keys.ToList())
                {
                    // A band whose pair is not adjacent at this X is drawn now and removed, so a
                    // later return of the pair starts a separate polygon.
                    if (!activeKeysAtThisX.Contains(key))
                    {
                        // A band with one column has no area, so it is dropped without drawing.
                        if (currentPolygons[key][0].Count > 1)
                            DrawCurrentPolygon(currentPolygons[key][0], currentPolygons[key][1], lastHorizons[key], ca, g);
                        currentPolygons.Remove(key);
                        lastHorizons.Remove(key);
                    }
                }
            }

            // Final polygons
            foreach(var key in currentPolygons.Keys)
            {
                // Bands still open after the last X are drawn here.
                if (currentPolygons[key][0].Count > 1)
                    DrawCurrentPolygon(currentPolygons[key][0], currentPolygons[key][1], lastHorizons[key], ca, g);
            }

            // --- 4. Draw All Lines ---
            DrawAllLines(g, ca);

            // Restores the clip so later chart drawing is not limited to the plot area.
            g.Clip = oldClip;
        }



        /// <summary>
        /// Builds one closed polygon from the top edge left-to-right and the bottom edge
        /// right-to-left, converts it to pixels and fills it with the upper horizon's solid colour
        /// or hatch. A None fill style draws nothing.
        /// </summary>
        private void DrawCurrentPolygon(List<PointF> topPath, List<PointF> bottomPath, Horizon hTop, ChartArea ca, Graphics g)
        {
            // Reversing the bottom edge makes the outline run around the band instead of crossing
            // itself.
            var combined = new List<PointF>(topPath);
            var reversedBottom = new List<PointF>(bottomPath);
            reversedBottom.Reverse();
            combined.AddRange(reversedBottom);

            // Data values go to pixels through the axes, so reversed axes are handled by the
            // chart.
            PointF[] pixelPoints = combined.Select(p => new PointF(
                (float)ca.AxisX.ValueToPixelPosition(p.X),
                (float)ca.AxisY.ValueToPixelPosition(p.Y)
            )).ToArray();

            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                path.AddPolygon(pixelPoints);
                Brush brush = null;
                // Same brush choice as the Legend2 swatches, so the legend matches the fill.
                if (hTop.FillStyle == HorizonFillStyle.Solid)
                    brush = new SolidBrush(hTop.FillColor);
                else if (hTop.FillStyle == HorizonFillStyle.Pattern)
                    brush = new HatchBrush(hTop.HatchStyle, Color.FromArgb(100, Color.Black), hTop.FillColor);

                if (brush != null)
                {
                    g.FillPath(brush, path);
                    brush.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the interpolated Y of the first horizon in horizonsBelow at x, or null when the
        /// list is empty, the horizon has no points or x lies outside its X range plus 0.001. Only
        /// the first entry is checked.
        /// </summary>
        private float? FindPartnerBelow(float x, float yTop, ChartArea ca, List<Horizon> horizonsBelow)
        {
            if (horizonsBelow.Count > 0)
            {
                // 假設 horizonsBelow 已經由近到遠排序，直接取第一個
                var nearest = horizonsBelow[0];
                var nearestPoints = GetAllPointsSorted(nearest);
                // The range check uses the first and last X of the sorted points.
                if(nearestPoints.Count > 0)
                {
                    // 確保該水平線在此 X 有定義
                    if (x >= nearestPoints.First().X - 0.001f && x <= nearestPoints.Last().X + 0.001f)
                    {
                        return GetInterpolatedY(nearestPoints, x);
                    }
                }
            }
            return null; // No horizon exists below, polygon is open at the bottom
        }

        /// <summary>
        /// Returns whichever Y limit is drawn lower on screen: the minimum on a normal axis, the
        /// maximum on a reversed one.
        /// </summary>
        private float GetBottomY(ChartArea ca)
        {
            // Bottom edge of plot
            float minY = (float)ca.AxisY.Minimum;
            float maxY = (float)ca.AxisY.Maximum;
            // A larger pixel Y is lower on screen, so the comparison picks the limit at the bottom
            // edge.
            return (ca.AxisY.ValueToPixelPosition(minY) > ca.AxisY.ValueToPixelPosition(maxY)) ? minY : maxY;
        }

        /// <summary>
        /// Paints every horizon and fault segment with two or more points in its owner's colour and
        /// the shared thickness, then the segment being drawn. Spline segments use a smooth curve
        /// and the rest straight lines.
        /// </summary>
        private void DrawAllLines(Graphics g, ChartArea ca)
        {
            int sharedThickness = (int)numericUpDown1.Value;

            foreach (var h in total_horizons)
            {
                foreach (var s in h.Segments)
                {
                    // One point cannot form a line, so such segments are skipped here while still
                    // counting elsewhere.
                    if (s.X.Count < 2) continue;
                    using (Pen p = new Pen(h.Color, sharedThickness))
                    {
                        PointF[] pixels = new PointF[s.X.Count];
                        for (int i = 0; i < s.X.Count; i++)
                        {
                            pixels[i] = new PointF((float)ca.AxisX.ValueToPixelPosition(s.X[i]), (float)ca.AxisY.ValueToPixelPosition(s.Y[i]));
                        }
                        
                        if (pixels.Length >= 2)
                        {
                            // Spline series get DrawCurve, which passes through each point along a
                            // smooth curve; other types get straight pieces.
                            if (h.Segments.Count > 0 && s.ChartSeries != null && s.ChartSeries.ChartType == SeriesChartType.Spline)
                                g.DrawCurve(p, pixels);
                            else
                                g.DrawLines(p, pixels);
                        }
                    }
                }
            }

            foreach (var f in total_faults)
            {
                foreach (var s in f.Segments)
                {
                    if (s.X.Count < 2) continue;
                    using (Pen p = new Pen(f.Color, sharedThickness))
                    {
                        PointF[] pixels = new PointF[s.X.Count];
                        for (int i = 0; i < s.X.Count; i++)
                        {
                            pixels[i] = new PointF((float)ca.AxisX.ValueToPixelPosition(s.X[i]), (float)ca.AxisY.ValueToPixelPosition(s.Y[i]));
                        }
                        // Faults are always drawn as straight pieces, whatever their series type.
                        g.DrawLines(p, pixels);
                    }
                }
            }
            
            // Draw Current Drawing Segment
            if (currentSegment != null && currentSegment.X.Count >= 2)
            {
                 // The unfinished segment takes the active horizon's colour, or the active fault's
                 // when no horizon is active.
                 using (Pen p = new Pen(activeHorizon != null ? activeHorizon.Color : activeFault.Color, sharedThickness))
                 {
                     PointF[] pixels = new PointF[currentSegment.X.Count];
                     for (int i = 0; i < currentSegment.X.Count; i++)
                     {
                         pixels[i] = new PointF((float)ca.AxisX.ValueToPixelPosition(currentSegment.X[i]), (float)ca.AxisY.ValueToPixelPosition(currentSegment.Y[i]));
                     }
                     if (currentSegment.ChartSeries != null && currentSegment.ChartSeries.ChartType == SeriesChartType.Spline)
                        g.DrawCurve(p, pixels);
                     else
                        g.DrawLines(p, pixels);
                 }
            }
        }


        /// <summary>
        /// Merges the points of all the horizon's segments into one list sorted by X, so
        /// interpolation crosses from one segment to the next.
        /// </summary>
        private List<PointF> GetAllPointsSorted(Horizon h)
        {
            var list = new List<PointF>();
            foreach(var s in h.Segments)
            {
                for(int i=0; i<s.X.Count; i++)
                {
                    list.Add(new PointF(s.X[i], s.Y[i]));
                }
            }
            // With equal X values, the order of equal points is kept from segment order.
            return list.OrderBy(p => p.X).ToList();
        }

        /// <summary>
        /// Intersects segment p1-p2 with segment p3-p4 in parametric form and returns the crossing
        /// only when it lies on both. Example: (0,0)-(2,2) and (0,2)-(2,0) give d = -8, ua = ub =
        /// 0.5, so the point (1,1).
        /// </summary>
        private PointF? GetLineIntersection(PointF p1, PointF p2, PointF p3, PointF p4)
        {
            float x1 = p1.X, y1 = p1.Y;
            float x2 = p2.X, y2 = p2.Y;
            float x3 = p3.X, y3 = p3.Y;
            float x4 = p4.X, y4 = p4.Y;

            // d is zero for parallel or coincident segments, which return null.
            float d = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
            if (Math.Abs(d) < 0.0001f) return null;

            // ua is the fraction along p1-p2 and ub along p3-p4; both must be in 0..1.
            float ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / d;
            float ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) / d;

            // The ends count, so segments that touch at an end still meet.
            if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
            {
                return new PointF(x1 + ua * (x2 - x1), y1 + ua * (y2 - y1));
            }
            return null;
        }

        /// <summary>
        /// Linear interpolation of Y at targetX over sorted points. It returns null outside the
        /// points' X range (with a 0.1 margin) or across a step wider than 200 in X. Example:
        /// points (0,1) and (10,3) at X 4 give 1 + 0.4 × 2 = 1.8.
        /// </summary>
        private float? GetInterpolatedY(List<PointF> sortedPoints, float targetX)
        {
            if (sortedPoints.Count == 0) return null;
            
            // Gap check: If target X is outside the horizon's range, ignore it explicitly.
            if (targetX < sortedPoints[0].X - 0.1f) return null;
            if (targetX > sortedPoints.Last().X + 0.1f) return null;

            for (int i = 0; i < sortedPoints.Count - 1; i++)
            {
                if (targetX >= sortedPoints[i].X && targetX <= sortedPoints[i+1].X)
                {
                    float deltaX = sortedPoints[i+1].X - sortedPoints[i].X;
                    // A step over 200 X units counts as a gap, so no band is drawn across it.
                    if (deltaX > 200.0f) return null; // Gap protection: do not draw across huge gaps
                    
                    // Two points at the same X return the first one's Y rather than dividing by
                    // zero.
                    if (Math.Abs(deltaX) < 0.0001f) return sortedPoints[i].Y;
                    
                    // factor is the fraction of the way from point i to point i+1.
                    float factor = (targetX - sortedPoints[i].X) / deltaX;
                    return sortedPoints[i].Y + factor * (sortedPoints[i+1].Y - sortedPoints[i].Y);
                }
            }
            
            // X just past the last point, within the 0.1 margin, returns the last Y.
            if (Math.Abs(targetX - sortedPoints.Last().X) < 0.1f) 
                return sortedPoints.Last().Y;
                
            return null;
        }

        /// <summary>
        /// Returns the first crossing found between any piece of the fault and any step of the
        /// horizon's sorted points, checking fault segments and horizon steps in order; null when
        /// there is none or fewer than two horizon points.
        /// </summary>
        private PointF? GetFaultIntersection(Fault f, List<PointF> horizonPoints)
        {
            if (horizonPoints.Count < 2) return null;
            
            foreach (var seg in f.Segments)
            {
                for (int i = 0; i < seg.X.Count - 1; i++)
                {
                    PointF segP1 = new PointF(seg.X[i], seg.Y[i]);
                    PointF segP2 = new PointF(seg.X[i + 1], seg.Y[i + 1]);

                    // Horizon steps come from the merged, X-sorted list, so steps may join the
                    // ends of different segments.
                    for (int j = 0; j < horizonPoints.Count - 1; j++)
                    {
                        var intersect = GetLineIntersection(horizonPoints[j], horizonPoints[j + 1], segP1, segP2);
                        if (intersect.HasValue)
                        {
                            return intersect;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a path from pStart to pEnd through each fault point whose Y is strictly between
        /// the two end Ys. Points are sorted by Y per segment, running from pStart's Y toward
        /// pEnd's, and segments are appended in list order.
        /// </summary>
        private List<PointF> GetFaultPath(Fault f, PointF pStart, PointF pEnd)
        {
            var path = new List<PointF>();
            path.Add(pStart);

            foreach (var seg in f.Segments)
            {
                var segmentPoints = new List<PointF>();
                for (int i = 0; i < seg.X.Count; i++)
                {
                    segmentPoints.Add(new PointF(seg.X[i], seg.Y[i]));
                }

                // The Y window comes only from the two ends; points at exactly those Ys are left
                // out.
                float minY = Math.Min(pStart.Y, pEnd.Y);
                float maxY = Math.Max(pStart.Y, pEnd.Y);

                // Ascending Y within one segment; the reverse below makes the order go from pStart
                // toward pEnd.
                var relevantPoints = segmentPoints
                    .Where(p => p.Y > minY && p.Y < maxY)
                    .OrderBy(p => p.Y)
                    .ToList();
                
                 // When pStart has the larger Y the order is flipped to descending.
                 if (pStart.Y > pEnd.Y) relevantPoints.Reverse();

                path.AddRange(relevantPoints);
            }

            path.Add(pEnd);
            return path;
        }
    }
}
