/*
 * Gives the user a fixed-size dialog to create, edit and delete entries in the caller's fault
 * list, changing that list in place. After each change it calls the caller's callback and then
 * rebuilds both lists from the shared list. The lists are found by control name, so they must be
 * built before PopulateLists runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace My_Project
{
    public class FaultManagerForm : Form
    {
        /// <summary>
        /// Holds the caller's own list object, so every add, edit and removal shows up in the
        /// caller's list.
        /// </summary>
        private List<Fault> _faults;
        private Action _onChanged;
        /// <summary>
        /// Color for the next created fault; it stays selected after each creation.
        /// </summary>
        private Color _selectedColor = Color.Blue;

        public FaultManagerForm(List<Fault> faults, Action onChanged)
        {
            _faults = faults;
            _onChanged = onChanged;
            InitializeComponent();
            PopulateLists();
        }

        private void InitializeComponent()
        {
            this.Text = "Fault Manager";
            this.Size = new Size(500, 450);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;

            var tabs = new TabControl { Dock = DockStyle.Fill };

            // --- CREATE TAB ---
            TabPage tabCreate = new TabPage("Create");
            Label lblName = new Label { Text = "Fault Name:", Location = new Point(20, 30), AutoSize = true };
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
                    _faults.Add(new Fault { Name = txtName.Text, Color = _selectedColor });
                    txtName.Clear();
                    _onChanged?.Invoke();
                    PopulateLists();
                }
            };

            tabCreate.Controls.AddRange(new Control[] { lblName, txtName, lblColor, pnlColor, btnPickColor, btnCreate });

            // --- PROPERTIES TAB ---
            TabPage tabProps = new TabPage("Properties");
            ListBox lstProps = new ListBox { Name = "lstProps", Location = new Point(20, 20), Size = new Size(150, 250) };

            Label lblRename = new Label { Text = "Rename:", Location = new Point(190, 30), AutoSize = true };
            TextBox txtRename = new TextBox { Name = "txtRename", Location = new Point(260, 27), Width = 150 };

            Label lblPropColor = new Label { Text = "Color:", Location = new Point(190, 70), AutoSize = true };
            Panel pnlPropColor = new Panel { Name = "pnlPropColor", Location = new Point(260, 67), Size = new Size(30, 20), BorderStyle = BorderStyle.FixedSingle };
            Button btnChangeColor = new Button { Text = "Change", Location = new Point(300, 65) };

            Button btnSaveProps = new Button { Text = "Apply Changes", Location = new Point(260, 110), Width = 100 };

            lstProps.SelectedIndexChanged += (s, e) => {
                var f = lstProps.SelectedItem as Fault;
                if (f != null) {
                    txtRename.Text = f.Name;
                    pnlPropColor.BackColor = f.Color;
                }
            };

            btnChangeColor.Click += (s, e) => {
                var f = lstProps.SelectedItem as Fault;
                if (f != null) {
                    using (ColorDialog dlg = new ColorDialog { Color = f.Color }) {
                        if (dlg.ShowDialog() == DialogResult.OK)
                            pnlPropColor.BackColor = dlg.Color;
                    }
                }
            };

            btnSaveProps.Click += (s, e) => {
                var f = lstProps.SelectedItem as Fault;
                if (f != null) {
                    f.Name = txtRename.Text;
                    f.Color = pnlPropColor.BackColor;
                    _onChanged?.Invoke();
                    PopulateLists();
                }
            };

            tabProps.Controls.AddRange(new Control[] { lstProps, lblRename, txtRename, lblPropColor, pnlPropColor, btnChangeColor, btnSaveProps });

            // --- DELETE TAB ---
            TabPage tabDelete = new TabPage("Delete");
            CheckedListBox lstDel = new CheckedListBox { Name = "lstDel", Location = new Point(20, 20), Size = new Size(200, 250) };
            Button btnSelectAll = new Button { Text = "Select All", Location = new Point(20, 280) };
            Button btnDelete = new Button { Text = "Delete Selected", Location = new Point(120, 280), Width = 100 };

            btnSelectAll.Click += (s, e) => {
                for (int i = 0; i < lstDel.Items.Count; i++) lstDel.SetItemChecked(i, true);
            };

            btnDelete.Click += (s, e) => {
                var toRemove = lstDel.CheckedItems.OfType<Fault>().ToList();
                if (!toRemove.Any()) return;
                if (MessageBox.Show($"Delete {toRemove.Count} fault(s)?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    foreach (var f in toRemove) _faults.Remove(f);
                    _onChanged?.Invoke();
                    PopulateLists();
                }
            };

            tabDelete.Controls.AddRange(new Control[] { lstDel, btnSelectAll, btnDelete });

            tabs.TabPages.AddRange(new TabPage[] { tabCreate, tabProps, tabDelete });
            this.Controls.Add(tabs);
        }

        private void PopulateLists()
        {
            // Force refresh of the lists
            ListBox lstP = this.Controls.Find("lstProps", true).FirstOrDefault() as ListBox;
            CheckedListBox lstD = this.Controls.Find("lstDel", true).FirstOrDefault() as CheckedListBox;

            if (lstP != null) {
                lstP.DataSource = null;
                // A new binding context drops the old list position, which Mono would otherwise
                // select even after the list has become empty.
                lstP.BindingContext = new BindingContext();
                lstP.DataSource = _faults;
                lstP.DisplayMember = "Name";
            }
            if (lstD != null) {
                lstD.Items.Clear();
                // Each item is the Fault object itself, so the delete handler can cast the checked
                // items back and remove them by reference.
                foreach (var f in _faults) lstD.Items.Add(f);
                lstD.DisplayMember = "Name";
            }
        }
    }
}
