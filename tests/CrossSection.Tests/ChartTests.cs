/*
 * Opens the main window with an image and an x scale given high to low. Checks that the chart
 * reverses its x axis and that the form's pixel conversions undo the axes' own value-to-pixel
 * placement.
 */
using System.Drawing;
using System.Windows.Forms.DataVisualization.Charting;
using My_Project;
using Xunit;

namespace CrossSection.Tests
{
    public class ChartTests
    {
        [Fact]
        public void MainWindowOpensAndValuesMapBothWays()
        {
            Ui.NewDataFolder();
            using (Form45 form = MainWindow.Show())
            {
                MainWindow.OpenImage(form);
                // xMin 243 above xMax 92 is what makes the x axis run reversed.
                MainWindow.SetScale(form, "243", "92", "0.5", "3.2");
                Chart chart = MainWindow.Chart(form);
                Assert.True(chart.ChartAreas[0].AxisX.IsReversed);

                PointF middle = PointF.Empty, corner = PointF.Empty;
                // Pixels are read inside PostPaint, where the axes hold the layout of the paint
                // that Paint triggers.
                chart.PostPaint += (s, e) =>
                {
                    var area = (ChartArea)e.ChartElement;
                    middle = new PointF((float)area.AxisX.ValueToPixelPosition(150), (float)area.AxisY.ValueToPixelPosition(2.0));
                    corner = new PointF((float)area.AxisX.ValueToPixelPosition(243), (float)area.AxisY.ValueToPixelPosition(0.5));
                };
                MainWindow.Paint(form).Dispose();

                // 243 at the left and 0.5 at the top.
                Assert.True(corner.X < middle.X && corner.Y < middle.Y);
                // Both sides are rounded to 2 decimals for x and 3 for y before comparing.
                Assert.Equal(150, form.xconversion(middle.X), 2);
                Assert.Equal(2.0, form.yconversion(middle.Y), 3);
                Assert.Equal(243, form.xconversion(corner.X), 2);
                Assert.Equal(0.5, form.yconversion(corner.Y), 3);
            }
        }
    }
}
