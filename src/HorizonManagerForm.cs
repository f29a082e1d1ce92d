/*
 * Edits a list of horizons that the caller passes in, changing that list in place. The Create tab
 * appends a horizon, the Properties tab edits or moves the selected one, and the Delete tab
 * removes the checked ones after a confirmation. After each of these changes, the caller's
 * callback runs and PopulateLists rebuilds both list boxes from the list. Property edits stay in
 * the controls and the pending pattern fields until Apply Changes writes them to the horizon.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Linq;

namespace My_Project
{
    public class HorizonManagerForm : Form
    {
        private List<Horizon> _horizons;
        private Action _onChanged;
        private Color _selectedColor = Color.Red;
        // Pattern chosen in the picker, written to the horizon by Apply Changes.
        private HatchStyle _pendingHatch = HatchStyle.Cross;
        /// <summary>
        /// Stays empty for a horizon without a pattern name; in that case the label shows the hatch
        /// style's name instead.
        /// </summary>
        private string _pendingPatternName = "";

        public HorizonManagerForm(List<Horizon> horizons, Action onChanged)
        {
            _horizons = horizons;
            _onChanged = onChanged;
            InitializeComponent();
            PopulateLists();
        }

        /// <summary>
        /// Handlers reach their controls through captured locals, but PopulateLists finds the two
        /// list boxes by the Name values lstProps and lstDel, so those names must stay as set here,
        /// and the constructor calls PopulateLists only after this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.Text = "Horizon Manager";
            this.Size = new Size(520, 450);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;

            var tabs = new TabControl { Dock = DockStyle.Fill };

            // --- CREATE TAB ---
            TabPage tabCreate = new TabPage("Create");
            Label lblName = new Label { Text = "Horizon Name:", Location = new Point(20, 30), AutoSize = true };
            TextBox txtName = new TextBox { Name = "txtName", Location = new Point(120, 27), Width = 150 };

            Label lblColor = new Label { Text = "Color:", Location = new Point(20, 70), AutoSize = true };
            Panel pnlColor = new Panel { Name = "pnlCreateColor", Location = new Point(120, 67), Size = new Size(30, 20), BackColor = _selectedColor, BorderStyle = BorderStyle.FixedSingle };
            Button btnPickColor = new Button { Text = "Pick Color", Location = new Point(160, 65) };

            Button btnCreate = new Button { Text = "Create", Location = new Point(120, 110), Width = 100 };

            btnPickColor.Click += (s, e) => {
                using (ColorDialog dlg = new ColorDialog()) {
                    if (dlg.ShowDialog() == DialogResult.OK) {
                        _selectedColor = dlg.Color;
                        pnlColor.BackColor = _selectedColor;
                    }
                }
            };

            btnCreate.Click += (s, e) => {
                if (!string.IsNullOrWhiteSpace(txtName.Text)) {
                    _horizons.Add(new Horizon { Name = txtName.Text, Color = _selectedColor });
                    txtName.Clear();
                    _onChanged?.Invoke();
                    PopulateLists();
                }
            };

            tabCreate.Controls.AddRange(new Control[] { lblName, txtName, lblColor, pnlColor, btnPickColor, btnCreate });

            // --- PROPERTIES TAB ---
            TabPage tabProps = new TabPage("Properties");
            ListBox lstProps = new ListBox { Name = "lstProps", Location = new Point(20, 20), Size = new Size(150, 250) };
            Button btnUp = new Button { Text = "Up", Location = new Point(20, 280), Width = 70 };
            Button btnDown = new Button { Text = "Down", Location = new Point(100, 280), Width = 70 };

            Label lblRename = new Label { Text = "Rename:", Location = new Point(190, 30), AutoSize = true };
            TextBox txtRename = new TextBox { Name = "txtRename", Location = new Point(270, 27), Width = 150 };

            Label lblPropColor = new Label { Text = "Color:", Location = new Point(190, 70), AutoSize = true };
            Panel pnlPropColor = new Panel { Name = "pnlPropColor", Location = new Point(270, 67), Size = new Size(30, 20), BorderStyle = BorderStyle.FixedSingle };
            Button btnChangeColor = new Button { Text = "Change", Location = new Point(310, 65) };

            Label lblFill = new Label { Text = "Fill:", Location = new Point(190, 110), AutoSize = true };
            RadioButton rbNone = new RadioButton { Name = "rbNone", Text = "None", Location = new Point(270, 105), Width = 60 };
            RadioButton rbSolid = new RadioButton { Name = "rbSolid", Text = "Solid", Location = new Point(335, 105), Width = 60 };
            RadioButton rbPattern = new RadioButton { Name = "rbPattern", Text = "Pattern", Location = new Point(400, 105), Width = 75 };

            Label lblPattern = new Label { Text = "Pattern:", Location = new Point(190, 150), AutoSize = true };
            Label lblPatternName = new Label { Name = "lblPatternName", Location = new Point(270, 150), Size = new Size(110, 20) };
            Button btnChangePattern = new Button { Text = "Change", Location = new Point(390, 145) };

            Label lblFillColor = new Label { Text = "Color:", Location = new Point(190, 190), AutoSize = true };
            Panel pnlFillColor = new Panel { Name = "pnlFillColor", Location = new Point(270, 187), Size = new Size(30, 20), BorderStyle = BorderStyle.FixedSingle };
            Button btnChangeFillColor = new Button { Text = "Change", Location = new Point(310, 185) };

            Button btnSaveProps = new Button { Text = "Apply Changes", Location = new Point(270, 230), Width = 100 };

            lstProps.SelectedIndexChanged += (s, e) => {
                var h = lstProps.SelectedItem as Horizon;
                if (h != null) {
                    txtRename.Text = h.Name;
                    pnlPropColor.BackColor = h.Color;
                    rbNone.Checked = h.FillStyle == HorizonFillStyle.None;
                    rbSolid.Checked = h.FillStyle == HorizonFillStyle.Solid;
                    rbPattern.Checked = h.FillStyle == HorizonFillStyle.Pattern;
                    _pendingHatch = h.HatchStyle;
                    _pendingPatternName = h.PatternName;
                    lblPatternName.Text = !string.IsNullOrEmpty(h.PatternName) ? h.PatternName : h.HatchStyle.ToString();
                    pnlFillColor.BackColor = h.FillColor;
                }
            };

            btnChangeColor.Click += (s, e) => {
                var h = lstProps.SelectedItem as Horizon;
                if (h != null) {
                    using (ColorDialog dlg = new ColorDialog { Color = pnlPropColor.BackColor }) {
                        if (dlg.ShowDialog() == DialogResult.OK)
                            pnlPropColor.BackColor = dlg.Color;
                    }
                }
            };

            btnChangePattern.Click += (s, e) => {
                if (lstProps.SelectedItem is Horizon) {
                    string picked = PickPattern(_pendingHatch);
                    if (picked != null) {
                        _pendingHatch = (HatchStyle)Enum.Parse(typeof(HatchStyle), picked);
                        _pendingPatternName = picked;
                        lblPatternName.Text = picked;
                    }
                }
            };

            btnChangeFillColor.Click += (s, e) => {
                if (lstProps.SelectedItem is Horizon) {
                    using (ColorDialog dlg = new ColorDialog { Color = pnlFillColor.BackColor }) {
                        if (dlg.ShowDialog() == DialogResult.OK)
                            pnlFillColor.BackColor = dlg.Color;
                    }
                }
            };

            btnSaveProps.Click += (s, e) => {
                var h = lstProps.SelectedItem as Horizon;
                if (h != null) {
                    h.Name = txtRename.Text;
                    h.Color = pnlPropColor.BackColor;
                    h.FillStyle = rbSolid.Checked ? HorizonFillStyle.Solid : rbPattern.Checked ? HorizonFillStyle.Pattern : HorizonFillStyle.None;
                    h.FillColor = pnlFillColor.BackColor;
                    h.HatchStyle = _pendingHatch;
                    h.PatternName = _pendingPatternName;
                    int index = lstProps.SelectedIndex;
                    _onChanged?.Invoke();
                    PopulateLists();
                    lstProps.SelectedIndex = index;
                }
            };

            // Up and Down move the selected horizon one place; the list order is the order of
            // the file, the menus and the legend.
            btnUp.Click += (s, e) => MoveSelected(lstProps, -1);
            btnDown.Click += (s, e) => MoveSelected(lstProps, 1);

            tabProps.Controls.AddRange(new Control[] { lstProps, btnUp, btnDown, lblRename, txtRename, lblPropColor, pnlPropColor, btnChangeColor,
                lblFill, rbNone, rbSolid, rbPattern, lblPattern, lblPatternName, btnChangePattern, lblFillColor, pnlFillColor, btnChangeFillColor, btnSaveProps });

            // --- DELETE TAB ---
            TabPage tabDelete = new TabPage("Delete");
            CheckedListBox lstDel = new CheckedListBox { Name = "lstDel", Location = new Point(20, 20), Size = new Size(200, 250) };
            Button btnSelectAll = new Button { Text = "Select All", Location = new Point(20, 280) };
            Button btnDelete = new Button { Text = "Delete Selected", Location = new Point(120, 280), Width = 100 };

            btnSelectAll.Click += (s, e) => {
                for (int i = 0; i < lstDel.Items.Count; i++) lstDel.SetItemChecked(i, true);
            };

            btnDelete.Click += (s, e) => {
                var toRemove = lstDel.CheckedItems.OfType<Horizon>().ToList();
                if (!toRemove.Any()) return;
                if (MessageBox.Show($"Delete {toRemove.Count} horizon(s)?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    foreach (var h in toRemove) _horizons.Remove(h);
                    _onChanged?.Invoke();
                    PopulateLists();
                }
            };

            tabDelete.Controls.AddRange(new Control[] { lstDel, btnSelectAll, btnDelete });

            tabs.TabPages.AddRange(new TabPage[] { tabCreate, tabProps, tabDelete });
            this.Controls.Add(tabs);
        }

        /// <summary>
        /// The list box index is used as the index into _horizons, which holds because the box is
        /// bound to that list. With three horizons and the second selected, step -1 gives target 0;
        /// a step past either end does nothing. The selection is set again because PopulateLists
        /// rebinds the box.
        /// </summary>
        private void MoveSelected(ListBox lstProps, int step)
        {
            int index = lstProps.SelectedIndex;
            int target = index + step;
            if (index < 0 || target < 0 || target >= _horizons.Count) return;
            var h = _horizons[index];
            _horizons.RemoveAt(index);
            _horizons.Insert(target, h);
            _onChanged?.Invoke();
            PopulateLists();
            lstProps.SelectedIndex = target;
        }

        /// <summary>
        /// A small dialog listing the hatch styles by name; returns the chosen name, or null when
        /// cancelled.
        /// </summary>
        private string PickPattern(HatchStyle current)
        {
            using (Form picker = new Form { Text = "Select Pattern", Size = new Size(260, 360), FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false })
            {
                ListBox lstPatterns = new ListBox { Name = "lstPatterns", Location = new Point(10, 10), Size = new Size(225, 270), DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 24 };
                // Min and Max only repeat the first and the last style.
                lstPatterns.Items.AddRange(Enum.GetNames(typeof(HatchStyle)).Where(n => n != "Min" && n != "Max").ToArray());
                lstPatterns.SelectedItem = current.ToString();
                // Each entry shows a swatch of its hatch next to its name.
                lstPatterns.DrawItem += (s, e) => {
                    if (e.Index < 0) return;
                    e.DrawBackground();
                    string name = (string)lstPatterns.Items[e.Index];
                    using (HatchBrush hb = new HatchBrush((HatchStyle)Enum.Parse(typeof(HatchStyle), name), Color.Black, Color.White))
                        e.Graphics.FillRectangle(hb, e.Bounds.X + 2, e.Bounds.Y + 2, 40, e.Bounds.Height - 4);
                    using (Brush b = new SolidBrush(e.ForeColor))
                        e.Graphics.DrawString(name, e.Font, b, e.Bounds.X + 48, e.Bounds.Y + 4);
                };
                Button btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(60, 290), DialogResult = DialogResult.OK };
                Button btnCancel = new Button { Text = "Cancel", Location = new Point(150, 290), DialogResult = DialogResult.Cancel };
                picker.Controls.AddRange(new Control[] { lstPatterns, btnOk, btnCancel });
                picker.AcceptButton = btnOk;
                picker.CancelButton = btnCancel;
                // Cancel, closing the window, or OK with nothing selected all give null.
                return picker.ShowDialog(this) == DialogResult.OK ? lstPatterns.SelectedItem as string : null;
            }
        }

        private void PopulateLists()
        {
            // Force refresh of the lists
            ListBox lstP = this.Controls.Find("lstProps", true).FirstOrDefault() as ListBox;
            CheckedListBox lstD = this.Controls.Find("lstDel", true).FirstOrDefault() as CheckedListBox;

            if (lstP != null) {
                // Clearing DataSource first makes assigning the same list rebind, so added,
                // removed and moved entries show.
                lstP.DataSource = null;
                // A new binding context drops the old list position, which Mono would otherwise
                // select even after the list has become empty.
                lstP.BindingContext = new BindingContext();
                lstP.DataSource = _horizons;
                lstP.DisplayMember = "Name";
            }
            if (lstD != null) {
                // The box is refilled by hand, so check marks set before a change are lost.
                lstD.Items.Clear();
                foreach (var h in _horizons) lstD.Items.Add(h);
                lstD.DisplayMember = "Name";
            }
        }
    }
}
