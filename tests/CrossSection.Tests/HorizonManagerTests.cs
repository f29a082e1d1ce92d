/*
 * Drives the horizon manager through its tabs on a list it edits in place: create, set a pattern
 * fill, move up and delete. The change callback is counted after each step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using My_Project;
using Xunit;

namespace CrossSection.Tests
{
    public class HorizonManagerTests
    {
        [Fact]
        public void CreateFillReorderAndDelete()
        {
            var horizons = new List<Horizon> { new Horizon { Name = "Top", Color = Color.Blue } };
            // Counts callback runs: each successful change should raise exactly one, and a refused
            // create none.
            int calls = 0;
            using (var form = new HorizonManagerForm(horizons, () => calls++))
            {
                form.Show();
                var tabs = Ui.All(form).OfType<TabControl>().Single();
                TextBox name = Ui.All(form).OfType<TextBox>().First(t => t.Name == "txtName");

                // Create: an empty name creates nothing; a named one takes the picked colour.
                Ui.Click(form, "Create");
                Assert.Single(horizons);
                Assert.Equal(0, calls);
                name.Text = "Sand";
                // WithDialogs runs the click while the given handler answers the colour dialog
                // that the click opens.
                Ui.WithDialogs(() => Ui.Click(form, "Pick Color"), Ui.PickColor(Color.Green));
                Ui.Click(form, "Create");
                Assert.Equal(new[] { "Top", "Sand" }, horizons.Select(h => h.Name));
                // Colours are compared by ARGB because Color equality also weighs the name, and a
                // picked colour need not be the named Color.Green.
                Assert.Equal(Color.Green.ToArgb(), horizons[1].Color.ToArgb());
                Assert.Equal(1, calls);

                // Properties: a pattern fill with a fill colour, applied to the selected horizon.
                tabs.SelectedIndex = 1;
                var list = Ui.All(form).OfType<ListBox>().First(l => l.Name == "lstProps");
                // Index 1 is Sand, created after Top.
                list.SelectedIndex = 1;
                Ui.Find<RadioButton>(form, "Pattern").PerformClick();
                Ui.WithDialogs(() => Ui.Click(form, "Change", 1), dialog =>
                {
                    // The pattern dialog's single list box holds pattern names, and choosing one
                    // should set both HatchStyle and PatternName.
                    Ui.All(dialog).OfType<ListBox>().Single().SelectedItem = "DiagonalBrick";
                    Ui.Click(dialog, "OK");
                });
                Ui.WithDialogs(() => Ui.Click(form, "Change", 2), Ui.PickColor(Color.Orange));
                Ui.Click(form, "Apply Changes");
                Horizon sand = horizons[1];
                Assert.Equal(HorizonFillStyle.Pattern, sand.FillStyle);
                Assert.Equal(HatchStyle.DiagonalBrick, sand.HatchStyle);
                Assert.Equal("DiagonalBrick", sand.PatternName);
                Assert.Equal(Color.Orange.ToArgb(), sand.FillColor.ToArgb());
                Assert.Equal(2, calls);

                // Up moves it one place and keeps it selected.
                Ui.Click(form, "Up");
                Assert.Equal(new[] { "Sand", "Top" }, horizons.Select(h => h.Name));
                // Same reference: the selection follows the moved horizon, not the old index 1.
                Assert.Same(sand, list.SelectedItem);
                Assert.Equal(3, calls);

                // Delete the checked one after the confirmation.
                tabs.SelectedIndex = 2;
                var checks = Ui.All(form).OfType<CheckedListBox>().Single();
                // After the move, index 0 is Sand.
                checks.SetItemChecked(0, true);
                // Deletion waits on a Yes to a confirmation that counts the checked horizons.
                Ui.WithDialogs(() => Ui.Click(form, "Delete Selected"), Ui.Press("Yes", "Delete 1 horizon(s)?"));
                Assert.Equal(new[] { "Top" }, horizons.Select(h => h.Name));
                Assert.Equal(4, calls);
                // The checked list is rebuilt from the shrunken list.
                Assert.Equal(new[] { "Top" }, checks.Items.Cast<Horizon>().Select(h => h.Name));
            }
        }
    }
}
