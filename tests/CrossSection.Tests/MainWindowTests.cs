/*
 * Drives the cross-section window end to end and checks both what the chart shows and the rows
 * written to scales.dat, horizons.dat and faults.dat. Each test first calls Ui.NewDataFolder so
 * that it starts from an empty data folder. It then opens a window through the MainWindow helpers
 * and acts on it with the button, key and mouse events that Ui raises. Points are named by their
 * axis values, such as (150, 1.5), and MainWindow.Px supplies the matching chart pixel. Any modal
 * dialog an action opens must be wrapped in Ui.WithDialogs, which answers the dialogs in the order
 * the answers are listed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using My_Project;
using Xunit;

namespace CrossSection.Tests
{
    /// <summary>The main window's jobs, driven through its menus, boxes, buttons, chart and keys.</summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Reads a whole data file so that an assert can look for a row anywhere in it; if the
        /// program never wrote the file, File.ReadAllText throws and the test fails.
        /// </summary>
        private static string Read(string data, string file) => File.ReadAllText(Path.Combine(data, file));

        [Fact]
        public void OpenImageSetsTheBackgroundAndTheSavedScale()
        {
            string data = Ui.NewDataFolder();
            // Ui.NewDataFolder only returns the path and does not create it, so the folder must
            // exist before a file is seeded into it.
            Directory.CreateDirectory(data);
            // Seeds one saved row before the window opens: a line name followed by five
            // tab-separated numbers, which the asserts below expect in textBox6 and then in
            // textBox2, 3, 4, 5 and 9, in that order.
            File.WriteAllText(Path.Combine(data, "scales.dat"), "OX-PBJ-04\t10\t20\t1\t4\t0.25\n");
            using (Form45 form = MainWindow.Show())
            {
                MainWindow.OpenImage(form);
                ChartArea area = MainWindow.Chart(form).ChartAreas[0];
                // The area's BackImage holds only a name, so the test checks that an image of that
                // name is registered in the chart's Images collection.
                Assert.NotNull(MainWindow.Chart(form).Images.FirstOrDefault(i => i.Name == area.BackImage));
                // Position is a percentage of the whole chart, and InnerPlotPosition is a
                // percentage of the area itself.
                Assert.Equal(new[] { 0f, 0f, 90f, 95f }, new[] { area.Position.X, area.Position.Y, area.Position.Width, area.Position.Height });
                Assert.Equal(new[] { 8.5f, 13f, 88f, 82f }, new[] { area.InnerPlotPosition.X, area.InnerPlotPosition.Y, area.InnerPlotPosition.Width, area.InnerPlotPosition.Height });
                Assert.True(Ui.Find<Button>(form, "Set Scale").Enabled);
                Assert.Equal("OX-PBJ-04", MainWindow.Box(form, "textBox6").Text);
                Assert.Equal(new[] { "10", "20", "1", "4", "0.25" },
                    new[] { "textBox2", "textBox3", "textBox4", "textBox5", "textBox9" }.Select(b => MainWindow.Box(form, b).Text));
                // Opening an image also makes the scale boxes editable.
                Assert.True(MainWindow.Box(form, "textBox2").Enabled);
            }
        }

        [Fact]
        public void SetScaleAppliesTheAxesTitlesAndSavesTheRow()
        {
            string data = Ui.NewDataFolder();
            // Going by the asserts, Ready("L1") leaves line L1 scaled to X 92–243 and Y 0.5–3.2,
            // with that row already saved.
            using (Form45 form = MainWindow.Ready("L1"))
            {
                Chart chart = MainWindow.Chart(form);
                Axis x = chart.ChartAreas[0].AxisX, y = chart.ChartAreas[0].AxisY;
                Assert.Equal(new[] { 92.0, 243.0 }, new[] { x.Minimum, x.Maximum });
                Assert.False(x.IsReversed);
                // Y min below Y max: Y min at the top.
                Assert.True(y.IsReversed);
                Assert.Equal(0.5, y.Minimum);
                // The chart carries two titles: the X axis caption and the current line name.
                Assert.Equal(new[] { "Time (sec)", "L1" }, chart.Titles.Select(t => t.Text));
                // The saved row keeps the order name, X min, X max, Y min, Y max, then the value
                // from the fifth box.
                Assert.Contains("L1\t92\t243\t0.5\t3.2\t0.5", Read(data, "scales.dat"));

                // X min is now above X max (243 before 92), so the X axis flips; the row is saved
                // under a new name, L2.
                MainWindow.SetScale(form, "243", "92", "0.5", "3.2", "0.5", "L2");
                Assert.True(x.IsReversed);
                // Typing a saved line name refills the boxes.
                MainWindow.Box(form, "textBox6").Text = "L1";
                // The boxes take L1's saved values again, which shows that saving L2 added a row
                // instead of overwriting L1's.
                Assert.Equal("92", MainWindow.Box(form, "textBox2").Text);
                Assert.Equal("243", MainWindow.Box(form, "textBox3").Text);
            }
        }

        [Fact]
        public void SetScaleWithAnEmptyOrNonNumericBox()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                Axis x = MainWindow.Chart(form).ChartAreas[0].AxisX;
                // There is no WithDialogs here, so an empty box has to leave the axes untouched
                // without showing any message box.
                MainWindow.SetScale(form, "100", "", "0.5", "3.2");
                Assert.Equal(new[] { 92.0, 243.0 }, new[] { x.Minimum, x.Maximum });
                // A non-numeric box does raise an error box; after OK is pressed, the earlier axis
                // range must still stand.
                Ui.WithDialogs(() => MainWindow.SetScale(form, "abc", "200", "0.5", "3.2"), Ui.Press("OK", "Error setting scale or loading data"));
                Assert.Equal(new[] { 92.0, 243.0 }, new[] { x.Minimum, x.Maximum });
            }
        }

        [Fact]
        public void HorizonManagerChangesReachTheMainWindow()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                // Creating a horizon adds it to the manager menu and writes a header row of the
                // form H|name|colour ARGB|0|.
                MainWindow.CreateHorizon(form, "Sand", Color.Red);
                ToolStripMenuItem menu = MainWindow.Menu(form, "horizonManagerToolStripMenuItem");
                Assert.Contains(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Sand");
                Assert.Contains("H|Sand|" + Color.Red.ToArgb() + "|0|", Read(data, "horizons.dat"));

                MainWindow.Manage(form, "horizonManagerToolStripMenuItem", manager =>
                {
                    // The manager's second tab edits the horizon, and its third tab deletes
                    // horizons.
                    Ui.All(manager).OfType<TabControl>().Single().SelectedIndex = 1;
                    Ui.All(manager).OfType<TextBox>().First(t => t.Name == "txtRename").Text = "Shale";
                    Ui.Find<RadioButton>(manager, "Solid").PerformClick();
                    // Nothing reaches the main window until Apply Changes; after it, the rename
                    // shows in the horizon list, the menu and the file.
                    Ui.Click(manager, "Apply Changes");
                });
                Assert.Equal("Shale", MainWindow.Horizons(form).Single().Name);
                Assert.Contains(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Shale");
                // Choosing Solid turns the header field after the colour from 0 to 1.
                Assert.Contains("H|Shale|" + Color.Red.ToArgb() + "|1|", Read(data, "horizons.dat"));

                MainWindow.Manage(form, "horizonManagerToolStripMenuItem", manager =>
                {
                    Ui.All(manager).OfType<TabControl>().Single().SelectedIndex = 2;
                    Ui.Click(manager, "Select All");
                    // Delete Selected asks for confirmation first; every horizon was selected, so
                    // no H| header row may remain afterwards.
                    Ui.WithDialogs(() => Ui.Click(manager, "Delete Selected"), Ui.Press("Yes"));
                });
                Assert.Empty(MainWindow.Horizons(form));
                Assert.DoesNotContain("H|", Read(data, "horizons.dat"));
            }
        }

        [Fact]
        public void FaultManagerChangesReachTheMainWindow()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                MainWindow.CreateFault(form, "F1", Color.Black);
                // A fault header has the form F|name|colour ARGB.
                Assert.Contains("F|F1|" + Color.Black.ToArgb(), Read(data, "faults.dat"));

                MainWindow.Manage(form, "faultManagerToolStripMenuItem", manager =>
                {
                    Ui.All(manager).OfType<TabControl>().Single().SelectedIndex = 1;
                    Ui.All(manager).OfType<TextBox>().First(t => t.Name == "txtRename").Text = "Main Fault";
                    // Change opens a colour dialog, which PickColor answers with magenta and OK;
                    // Apply Changes then saves both the new name and the new colour.
                    Ui.WithDialogs(() => Ui.Click(manager, "Change"), Ui.PickColor(Color.Magenta));
                    Ui.Click(manager, "Apply Changes");
                });
                Assert.Contains("F|Main Fault|" + Color.Magenta.ToArgb(), Read(data, "faults.dat"));
                Assert.Contains(MainWindow.Menu(form, "faultManagerToolStripMenuItem").DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Main Fault");

                MainWindow.Manage(form, "faultManagerToolStripMenuItem", manager =>
                {
                    Ui.All(manager).OfType<TabControl>().Single().SelectedIndex = 2;
                    Ui.Click(manager, "Select All");
                    // The confirmation text gives the number of faults, here 1.
                    Ui.WithDialogs(() => Ui.Click(manager, "Delete Selected"), Ui.Press("Yes", "Delete 1 fault(s)?"));
                });
                Assert.Empty(MainWindow.Faults(form));
                Assert.DoesNotContain("F|", Read(data, "faults.dat"));
            }
        }

        [Fact]
        public void ChoosingAHorizonOrFaultMakesItActive()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                MainWindow.CreateHorizon(form, "H1", Color.Yellow);
                MainWindow.CreateFault(form, "F1", Color.Navy);
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                // The status text begins with eight spaces, so the comparison must keep them.
                Assert.Equal("        Active Horizon: H1", MainWindow.Status(form, "lblActiveHorizon"));
                // Activating a horizon also colours the status strip with that horizon's colour.
                Assert.Equal(Color.Yellow, Ui.Get<StatusStrip>(form, "statusStrip1").BackColor);

                // The status-bar button lists them too, with a swatch of their colour.
                ToolStripDropDownButton faults = Ui.Get<ToolStripDropDownButton>(form, "btnFaultManager");
                ToolStripItem f1 = faults.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "F1");
                // The swatch bitmap is sampled at (8, 8) and must be the fault's colour.
                Assert.Equal(Color.Navy.ToArgb(), ((Bitmap)f1.Image).GetPixel(8, 8).ToArgb());
                f1.PerformClick();
                Assert.Equal("        Active Fault: F1", MainWindow.Status(form, "lblActiveFault"));
                // Only one target is active at a time: choosing the fault clears the active
                // horizon.
                Assert.Equal("        Active Horizon: None", MainWindow.Status(form, "lblActiveHorizon"));

                // Delete, after a confirmation.
                ToolStripMenuItem menu = MainWindow.Menu(form, "horizonManagerToolStripMenuItem");
                menu.PerformClick();
                var h1 = (ToolStripMenuItem)menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "H1");
                // The first sub-item under a horizon's menu entry deletes it, after a Yes to a
                // prompt naming that horizon.
                Ui.WithDialogs(() => h1.DropDownItems[0].PerformClick(), Ui.Press("Yes", "Delete 'H1'?"));
                Assert.Empty(MainWindow.Horizons(form));
                Assert.DoesNotContain("H1", Read(data, "horizons.dat"));
            }
        }

        [Fact]
        public void DigitizeAddsASegmentToTheActiveHorizon()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                // With no horizon or fault active, Digitize only shows a message and does not
                // start tracing.
                Ui.WithDialogs(() => Ui.Click(form, "Digitize"), Ui.Press("OK", "Please add or select a horizon or fault first."));
                // A fault traced while no horizon exists is painted too.
                MainWindow.CreateFault(form, "F1", Color.Lime);
                MainWindow.Activate(form, "faultManagerToolStripMenuItem", "F1");
                // The fault runs vertically at X 120 from Y 0.6 to 3.0, so its midpoint is at Y
                // 1.8.
                MainWindow.Digitize(form, MainWindow.Px(form, 120, 0.6), MainWindow.Px(form, 120, 3.0));
                using (Bitmap painted = MainWindow.Paint(form))
                {
                    Point onFault = MainWindow.Px(form, 120, 1.8);
                    Assert.Equal(Color.Lime.ToArgb(), painted.GetPixel(onFault.X, onFault.Y).ToArgb());
                }
                MainWindow.CreateHorizon(form, "H1", Color.Red);
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                MainWindow.Digitize(form, MainWindow.Px(form, 100, 1.0), MainWindow.Px(form, 150, 1.5), MainWindow.Px(form, 200, 1.2));

                Segment segment = MainWindow.Horizons(form).Single().Segments.Single();
                // Clicks convert from pixels back to values, so the values are rounded before
                // comparison: X to whole numbers and Y to one decimal.
                Assert.Equal(new[] { 100.0, 150.0, 200.0 }, segment.X.Select(v => Math.Round(v)));
                Assert.Equal(new[] { 1.0, 1.5, 1.2 }, segment.Y.Select(v => Math.Round(v, 1)));
                // Each traced point is saved as its own row: line, horizon, segment name (horizon
                // name + _Seg_1), then the values.
                Assert.Equal(3, File.ReadAllLines(Path.Combine(data, "horizons.dat")).Count(l => l.StartsWith("L1\tH1\tH1_Seg_1\t")));
                // The legend lists horizons before faults, even though F1 was created first.
                Assert.Equal(new[] { "H1", "F1" }, MainWindow.Chart(form).Legends["Legend1"].CustomItems.Select(i => i.Name));
                using (Bitmap painted = MainWindow.Paint(form))
                {
                    Point middle = MainWindow.Px(form, 150, 1.5);
                    Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(middle.X, middle.Y).ToArgb());
                }

                // Esc drops an unfinished segment and deactivates.
                Point extra = MainWindow.Px(form, 220, 2.0);
                // This click starts a new, unfinished segment; the Escape that follows must
                // discard it and keep only the finished one.
                Ui.Mouse(MainWindow.Chart(form), "Click", extra.X, extra.Y);
                Ui.Key(form, Keys.Escape);
                Assert.Single(MainWindow.Horizons(form).Single().Segments);
                Assert.Equal("        Active Horizon: None", MainWindow.Status(form, "lblActiveHorizon"));
            }
        }

        [Fact]
        public void ClickSelectsASegmentAndDeleteRemovesIt()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                MainWindow.CreateHorizon(form, "H1", Color.Red);
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                MainWindow.Digitize(form, MainWindow.Px(form, 100, 1.0), MainWindow.Px(form, 200, 2.0));
                Ui.Key(form, Keys.Escape);
                Segment segment = MainWindow.Horizons(form).Single().Segments.Single();

                // A click on the line between the two points.
                Point on = MainWindow.Px(form, 150, 1.5);
                // The click lands midway between the two points, not on either of them, so
                // selection tests distance to the line.
                Ui.Mouse(MainWindow.Chart(form), "Click", on.X, on.Y);
                // A selected segment shows circle markers.
                Assert.Equal(MarkerStyle.Circle, segment.ChartSeries.MarkerStyle);
                // Escape had cleared the active horizon; selecting a segment makes its horizon
                // active again.
                Assert.Equal("        Active Horizon: H1", MainWindow.Status(form, "lblActiveHorizon"));

                // Delete acts on the selected segment and asks first; on Yes, the model, the chart
                // series and the file rows all go.
                Ui.WithDialogs(() => Ui.Key(form, Keys.Delete), Ui.Press("Yes", "Delete selected segment?"));
                Assert.Empty(MainWindow.Horizons(form).Single().Segments);
                Assert.DoesNotContain(segment.ChartSeries, MainWindow.Chart(form).Series);
                // The H1 header row stays in the file, but no L1 point row for H1 may remain.
                Assert.DoesNotContain("L1\tH1", Read(data, "horizons.dat"));
            }
        }

        /// <summary>Drags the second point of the active target's first segment to (170, 2.5).</summary>
        private static Segment DragSecondPoint(Form45 form, string menu, string name)
        {
            // Traces three points and then presses Escape to end the segment, so the mouse-down
            // below grabs an existing point rather than adding one.
            MainWindow.Activate(form, menu, name);
            MainWindow.Digitize(form, MainWindow.Px(form, 100, 1.0), MainWindow.Px(form, 150, 1.5), MainWindow.Px(form, 200, 1.2));
            Ui.Key(form, Keys.Escape);
            Point from = MainWindow.Px(form, 150, 1.5), to = MainWindow.Px(form, 170, 2.5);
            Chart chart = MainWindow.Chart(form);
            // A press, a move and a release at the pixels of (150, 1.5) and (170, 2.5) make up a
            // drag of the middle point.
            Ui.Mouse(chart, "Down", from.X, from.Y);
            Ui.Mouse(chart, "Move", to.X, to.Y);
            Ui.Mouse(chart, "Up", to.X, to.Y);
            // The menu name decides whether the segment is read from the horizons or from the
            // faults.
            return (menu.StartsWith("horizon") ? MainWindow.Horizons(form).Single().Segments : MainWindow.Faults(form).Single().Segments).Single();
        }

        [Fact]
        public void DraggingAPointMovesItAndSavesIt()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                MainWindow.CreateHorizon(form, "H1", Color.Red);
                Segment segment = DragSecondPoint(form, "horizonManagerToolStripMenuItem", "H1");
                // The third argument is the number of decimal places to compare, which absorbs the
                // error of converting pixels to values.
                Assert.Equal(170, segment.X[1], 0);
                Assert.Equal(2.5, segment.Y[1], 1);
                // The chart point must follow the model after the drag, not only the saved data.
                Assert.Equal(segment.X[1], segment.ChartSeries.Points[1].XValue, 3);
                Assert.Equal(segment.Y[1], segment.ChartSeries.Points[1].YValues[0], 3);
                // The saved row holds the dragged point's new values, formatted the same way the
                // test formats them.
                Assert.Contains($"L1\tH1\tH1_Seg_1\t{segment.X[1]}\t0\t{segment.Y[1]}", Read(data, "horizons.dat"));
            }
        }

        [Fact]
        public void DraggingAFaultPointSavesTheFaultsFile()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                MainWindow.CreateFault(form, "F1", Color.Black);
                Segment segment = DragSecondPoint(form, "faultManagerToolStripMenuItem", "F1");
                // A fault's dragged point goes to faults.dat, not horizons.dat.
                Assert.Contains($"L1\tF1\tF1_Seg_1\t{segment.X[1]}\t0\t{segment.Y[1]}", Read(data, "faults.dat"));
            }
        }

        [Fact]
        public void ThicknessSetsEveryLineAndLegendLine()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                MainWindow.CreateHorizon(form, "H1", Color.Red);
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                MainWindow.Digitize(form, MainWindow.Px(form, 100, 1.0), MainWindow.Px(form, 200, 2.0));
                // Setting the thickness box to 9 applies at once, with no button to press.
                Ui.Get<NumericUpDown>(form, "numericUpDown1").Value = 9;
                Chart chart = MainWindow.Chart(form);
                // Series1 is left out; every other series must take the new width.
                Assert.All(chart.Series.Where(s => s.Name != "Series1"), s => Assert.Equal(9, s.BorderWidth));
                Assert.Equal(9, chart.Legends["Legend1"].CustomItems.Single().BorderWidth);
                using (Bitmap painted = MainWindow.Paint(form))
                {
                    // Four pixels off the line's centre still lie on a line nine wide.
                    Point near = MainWindow.Px(form, 150, 1.5);
                    Assert.Equal(Color.Red.ToArgb(), painted.GetPixel(near.X, near.Y + 3).ToArgb());
                }
            }
        }

        [Fact]
        public void OpacityFadesTheImageAndShowsGridLines()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                Chart chart = MainWindow.Chart(form);
                TrackBar opacity = Ui.Get<TrackBar>(form, "trackBarOpacity");
                // Setting Value does not raise the TrackBar's Scroll event, so OnScroll is invoked
                // as well, the way a user's drag would raise it.
                void Slide(int value)
                {
                    opacity.Value = value;
                    typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(opacity, new object[] { EventArgs.Empty });
                }

                Slide(30);
                NamedImage back = chart.Images.Single(i => i.Name == chart.ChartAreas[0].BackImage);
                // Only one BgImage_ image may remain, so each slide replaces the faded background
                // instead of adding another.
                Assert.Single(chart.Images, i => i.Name.StartsWith("BgImage_"));
                // An opacity of 30 gives an alpha of about 0.30 × 255 ≈ 76, and the range 70–85
                // allows for rounding.
                Assert.InRange(((Bitmap)back.Image).GetPixel(5, 5).A, 70, 85);
                // At low opacity, Y grid lines appear every 0.5 from 1.0 to 3.0.
                Assert.Equal(new[] { 1.0, 1.5, 2.0, 2.5, 3.0 }, chart.ChartAreas[0].AxisY.StripLines.Select(s => Math.Round(s.IntervalOffset, 2)));

                Slide(80);
                // At 80, the grid lines are removed.
                Assert.Empty(chart.ChartAreas[0].AxisY.StripLines);
            }
        }

        [Fact]
        public void FilledHorizonsFillTheBandBelowAndAreListedAtTheBottom()
        {
            string data = Ui.NewDataFolder();
            Directory.CreateDirectory(data);
            // Only H1's header has 1 in the field after its colour, together with a fill colour, a
            // 4 and the text Sandstone; H0 lies above H1 in value and H2 below.
            File.WriteAllLines(Path.Combine(data, "horizons.dat"), new[]
            {
                $"H|H1|{Color.Red.ToArgb()}|1|{Color.Orange.ToArgb()}|4|Sandstone",
                $"H|H2|{Color.Blue.ToArgb()}|0|{Color.Yellow.ToArgb()}|4|",
                $"H|H0|{Color.Green.ToArgb()}|0|{Color.Yellow.ToArgb()}|4|",
                "L1\tH1\tH1_Seg_1\t100\t0\t1", "L1\tH1\tH1_Seg_1\t200\t0\t1",
                "L1\tH0\tH0_Seg_1\t100\t0\t0.7", "L1\tH0\tH0_Seg_1\t200\t0\t0.7",
                "L1\tH2\tH2_Seg_1\t100\t0\t2", "L1\tH2\tH2_Seg_1\t200\t0\t2",
            });
            using (Form45 form = MainWindow.Ready("L1"))
            {
                Chart chart = MainWindow.Chart(form);
                using (Bitmap painted = MainWindow.Paint(form))
                {
                    // With Y reversed, (150, 1.5) lies between H1 at 1 and H2 at 2, while 2.5 lies
                    // past H2, so the fill must stop at the next horizon.
                    Point inside = MainWindow.Px(form, 150, 1.5), below = MainWindow.Px(form, 150, 2.5);
                    Assert.Equal(Color.Orange.ToArgb(), painted.GetPixel(inside.X, inside.Y).ToArgb());
                    Assert.NotEqual(Color.Orange.ToArgb(), painted.GetPixel(below.X, below.Y).ToArgb());
                }
                // Legend2 lists only H1, the one horizon with that field set to 1, together with a
                // pattern image named Pattern_H1 and the header's last field as its text.
                LegendItem item = chart.Legends["Legend2"].CustomItems.Single();
                Assert.Equal("Pattern_H1", item.Image);
                Assert.Contains(chart.Images, i => i.Name == "Pattern_H1");
                Assert.Equal("Sandstone", item.Cells[1].Text);

                // In the standard view (values grow upward) the band below H1 on screen lies
                // between 1 and 0.7.
                MainWindow.SetScale(form, "92", "243", "3.2", "0.5", "0.5", "L1");
                using (Bitmap painted = MainWindow.Paint(form))
                {
                    Point below = MainWindow.Px(form, 150, 0.85), above = MainWindow.Px(form, 150, 1.5);
                    Assert.Equal(Color.Orange.ToArgb(), painted.GetPixel(below.X, below.Y).ToArgb());
                    // In this view, 1.5 lies on the other side of H1 and must stay unfilled.
                    Assert.NotEqual(Color.Orange.ToArgb(), painted.GetPixel(above.X, above.Y).ToArgb());
                }
            }
        }

        [Fact]
        public void LabelsAreAddedWhereClickedAndUndone()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                Chart chart = MainWindow.Chart(form);
                Ui.Click(form, "Start Labelling");
                // Starting labelling enables the label panel, and NW is the default text.
                Assert.True(Ui.Get<Panel>(form, "panel1").Enabled);
                Assert.Equal("NW", MainWindow.Box(form, "textBox7").Text);

                Ui.Mouse(chart, "Click", 300, 200);
                // The boxes take the click's raw pixel coordinates, not axis values.
                Assert.Equal("300", MainWindow.Box(form, "textBox14").Text);
                Assert.Equal("200", MainWindow.Box(form, "textBox8").Text);
                MainWindow.Box(form, "textBox7").Text = "SE";
                Ui.Click(form, "Add");
                Title label = chart.Titles.Last();
                // Three titles means the two existing ones plus the new label.
                Assert.Equal(3, chart.Titles.Count);
                Assert.Equal("SE", label.Text);
                // A label's X is a percentage of the chart width; for example, 300 px on a 1000 px
                // chart gives 30.
                Assert.Equal(300f / chart.Width * 100, label.Position.X, 3);
                Assert.Equal(TextOrientation.Horizontal, label.TextOrientation);

                Ui.Click(form, "Undo");
                Assert.Equal(new[] { "Time (sec)", "L1" }, chart.Titles.Select(t => t.Text));
                // Once no label is left to undo, the Undo button is disabled.
                Assert.False(Ui.Find<Button>(form, "Undo").Enabled);
            }
        }

        [Fact]
        public void UndoAfterASecondSetScaleRemovesTheNewLabel()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                MainWindow.SetScale(form, "92", "243", "0.5", "3.2", "0.5", "L1");
                Chart chart = MainWindow.Chart(form);
                // A second Set Scale must still leave just two titles, which is why Undo below
                // removes the label and nothing else.
                Assert.Equal(2, chart.Titles.Count);
                Ui.Click(form, "Start Labelling");
                Ui.Click(form, "Add");
                Ui.Click(form, "Undo");
                Assert.Equal(new[] { "Time (sec)", "L1" }, chart.Titles.Select(t => t.Text));
            }
        }

        [Fact]
        public void EachLineKeepsItsOwnDataAndScale()
        {
            string data = Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready("L1"))
            {
                MainWindow.CreateHorizon(form, "H1", Color.Red);
                MainWindow.CreateFault(form, "F1", Color.Black);
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                MainWindow.Digitize(form, MainWindow.Px(form, 100, 1.0), MainWindow.Px(form, 200, 2.0));
                Ui.Key(form, Keys.Escape);
                MainWindow.Activate(form, "faultManagerToolStripMenuItem", "F1");
                MainWindow.Digitize(form, MainWindow.Px(form, 150, 0.8), MainWindow.Px(form, 160, 2.8));
                Ui.Key(form, Keys.Escape);
                // The X values are copied now, so that reloading this line later can be compared
                // with them.
                float[] traced = MainWindow.Horizons(form).Single().Segments.Single().X.ToArray();

                // Another line: the headers are shared, the points are its own. Digitize locked
                // the scale; File > Open unlocks it, even when cancelled.
                ToolStripMenuItem open = MainWindow.Menu(form, "openToolStripMenuItem");
                // The dialog is cancelled, yet Open still unlocks the scale for a new line.
                Ui.WithDialogs(open.PerformClick, dialog => Ui.Click(dialog, "Cancel"));
                MainWindow.SetScale(form, "10", "50", "0", "4", "1", "L2");
                // The horizon and fault headers carry over to L2, but none of L1's segments do.
                Assert.Empty(MainWindow.Horizons(form).Single().Segments);
                Assert.Empty(MainWindow.Faults(form).Single().Segments);
                Assert.Contains("L2\t10\t50\t0\t4\t1", Read(data, "scales.dat"));
                MainWindow.Activate(form, "horizonManagerToolStripMenuItem", "H1");
                MainWindow.Digitize(form, MainWindow.Px(form, 20, 1.0), MainWindow.Px(form, 40, 2.0));
                Ui.Key(form, Keys.Escape);

                // Back to the first line: its boxes and its points come back.
                Ui.WithDialogs(open.PerformClick, dialog => Ui.Click(dialog, "Cancel"));
                MainWindow.Box(form, "textBox6").Text = "L1";
                Assert.Equal("92", MainWindow.Box(form, "textBox2").Text);
                // Set Scale on L1 reloads that line's points exactly as traced, while the rows
                // traced for L2 stay in the file.
                Ui.Click(form, "Set Scale");
                Assert.Equal(traced, MainWindow.Horizons(form).Single().Segments.Single().X);
                Assert.Equal(2, MainWindow.Faults(form).Single().Segments.Single().X.Count);
                Assert.Contains("L2\tH1\t", Read(data, "horizons.dat"));
            }
        }

        [Fact]
        public void HelpShowsTheGuide()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Show())
            {
                // The help window opens modally, so its checks run inside WithDialogs, and the
                // answer must close it.
                Ui.WithDialogs(() => MainWindow.Menu(form, "helpToolStripMenuItem").PerformClick(), help =>
                {
                    Assert.IsType<CrossSection_HelpForm>(help);
                    string guide = Ui.All(help).OfType<RichTextBox>().Single().Text;
                    Assert.Contains("Typical Workflow", guide);
                    Assert.Contains("Step 6: Create Cross Section", guide);
                    Ui.Click(help, "Close");
                });
            }
        }

        [Fact]
        public void MovingTheMouseShowsTheValueUnderIt()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                Point at = MainWindow.Px(form, 150, 1.5);
                Ui.Mouse(MainWindow.Chart(form), "Move", at.X, at.Y);
                // The status bar shows both converted values with two decimals each.
                Assert.Equal($"X: {form.xconversion(at.X):0.00}  Y: {form.yconversion(at.Y):0.00}", MainWindow.Status(form, "toolStripStatusLabel1"));
                // The pattern allows the pixel rounding of (150, 1.5), such as 150.xx and 1.4x or
                // 1.5x.
                Assert.Matches(@"^X: 15\d\.\d\d  Y: 1\.[45]\d$", MainWindow.Status(form, "toolStripStatusLabel1"));
            }
        }

        [Fact]
        public void StandardViewMapsTheTopPixelToYMin()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Ready())
            {
                // Y min above Y max: 3.2 at the top, 0.5 at the bottom.
                MainWindow.SetScale(form, "92", "243", "3.2", "0.5");
                Axis y = MainWindow.Chart(form).ChartAreas[0].AxisY;
                Assert.False(y.IsReversed);
                // Converting a value to a pixel and back must return the same value to three
                // decimals, at both ends and at 1.0 in between.
                Assert.Equal(3.2, form.yconversion((float)y.ValueToPixelPosition(3.2)), 3);
                Assert.Equal(0.5, form.yconversion((float)y.ValueToPixelPosition(0.5)), 3);
                Assert.Equal(1.0, form.yconversion((float)y.ValueToPixelPosition(1.0)), 3);
            }
        }
    }
}
