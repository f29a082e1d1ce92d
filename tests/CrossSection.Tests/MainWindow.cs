using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using My_Project;

namespace CrossSection.Tests
{
    /// <summary>The main window's common steps, taken through its own menus, boxes and buttons.</summary>
    static class MainWindow
    {
        /// <summary>Creates Form45 (behind the licence check, as a try does) and shows it.</summary>
        public static Form45 Show()
        {
            var form = new Form45();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static Chart Chart(Form45 form) => Ui.Get<Chart>(form, "chart1");
        public static TextBox Box(Form45 form, string name) => Ui.Get<TextBox>(form, name);
        public static ToolStripMenuItem Menu(Form45 form, string name) => Ui.Get<ToolStripMenuItem>(form, name);

        /// <summary>A small seismic-like .jpg of the test's own.</summary>
        public static string MakeImage()
        {
            string path = Path.Combine(Ui.TempFolder(), "section.jpg");
            using (var bmp = new Bitmap(300, 200))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(path, ImageFormat.Jpeg);
            }
            return path;
        }

        /// <summary>File > Open with the test's image.</summary>
        public static void OpenImage(Form45 form) =>
            Ui.WithDialogs(() => Menu(form, "openToolStripMenuItem").PerformClick(), Ui.OpenFile(MakeImage()));

        /// <summary>Types the scale boxes and clicks Set Scale.</summary>
        public static void SetScale(Form45 form, string xMin, string xMax, string yMin, string yMax, string yInterval = "0.5", string line = null)
        {
            if (line != null) Box(form, "textBox6").Text = line;
            Box(form, "textBox2").Text = xMin;
            Box(form, "textBox3").Text = xMax;
            Box(form, "textBox4").Text = yMin;
            Box(form, "textBox5").Text = yMax;
            Box(form, "textBox9").Text = yInterval;
            Ui.Click(form, "Set Scale");
        }

        /// <summary>Shows the main window with an image loaded and the scale 92-243, 0.5-3.2 set.</summary>
        public static Form45 Ready(string line = "L1")
        {
            Form45 form = Show();
            OpenImage(form);
            SetScale(form, "92", "243", "0.5", "3.2", "0.5", line);
            return form;
        }

        public static List<Horizon> Horizons(Form45 form) => Ui.Get<List<Horizon>>(form, "total_horizons");
        public static List<Fault> Faults(Form45 form) => Ui.Get<List<Fault>>(form, "total_faults");
        public static string Status(Form45 form, string label) => Ui.Get<ToolStripStatusLabel>(form, label).Text;

        /// <summary>The chart pixel of a value, as the axes place it.</summary>
        public static Point Px(Form45 form, double x, double y)
        {
            ChartArea area = Chart(form).ChartAreas[0];
            return new Point((int)Math.Round(area.AxisX.ValueToPixelPosition(x)), (int)Math.Round(area.AxisY.ValueToPixelPosition(y)));
        }

        /// <summary>Opens a manager from its menu and lets the answer work in it.</summary>
        public static void Manage(Form45 form, string menu, Action<Form> work)
        {
            ToolStripMenuItem item = Menu(form, menu);
            item.PerformClick();
            Ui.WithDialogs(() => item.DropDownItems[0].PerformClick(), Ui.Close(work));
        }

        /// <summary>Creates a horizon or a fault in its manager, with a picked colour.</summary>
        public static void Create(Form45 form, string menu, string name, Color color) => Manage(form, menu, manager =>
        {
            Ui.All(manager).OfType<TextBox>().First(t => t.Name == "txtName").Text = name;
            Ui.WithDialogs(() => Ui.Click(manager, "Pick Color"), Ui.PickColor(color));
            Ui.Click(manager, "Create");
        });

        public static void CreateHorizon(Form45 form, string name, Color color) => Create(form, "horizonManagerToolStripMenuItem", name, color);
        public static void CreateFault(Form45 form, string name, Color color) => Create(form, "faultManagerToolStripMenuItem", name, color);

        /// <summary>Chooses a horizon or fault by name in the menu's list.</summary>
        public static void Activate(Form45 form, string menu, string name)
        {
            ToolStripMenuItem item = Menu(form, menu);
            item.PerformClick();
            item.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == name).PerformClick();
        }

        /// <summary>Digitize, a click at each point, a double click at the last.</summary>
        public static void Digitize(Form45 form, params Point[] points)
        {
            Ui.Click(form, "Digitize");
            foreach (Point p in points) Ui.Mouse(Chart(form), "Click", p.X, p.Y);
            Ui.Mouse(Chart(form), "DoubleClick", points.Last().X, points.Last().Y, 2);
        }

        /// <summary>Paints the chart into a bitmap, raising its PostPaint as a repaint does.</summary>
        public static Bitmap Paint(Form45 form)
        {
            Chart chart = Chart(form);
            var bmp = new Bitmap(chart.Width, chart.Height);
            chart.DrawToBitmap(bmp, new Rectangle(0, 0, chart.Width, chart.Height));
            return bmp;
        }
    }
}
