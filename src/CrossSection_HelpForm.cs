/*
 * Builds a read-only help window for the cross-section tool: a colored title strip at the top, a
 * Close button at the bottom and a rich text box that fills the rest. The constructor lays out the
 * controls and then fills the text box through four append helpers called in a fixed sequence.
 * Each helper moves the caret to the end of the text and sets the selection font and color before
 * appending, so every block keeps its own formatting. When all the text is in, the view is
 * scrolled back to the start.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace My_Project
{
    public class CrossSection_HelpForm : Form
    {
        #region Components
        /// <summary>
        /// Holds the whole guide; every append helper writes into it, so it must exist before any
        /// content is loaded.
        /// </summary>
        private RichTextBox richTextBox1;
        private Button btnClose;
        private Panel panelHeader;
        private Label lblTitle;
        #endregion

        public CrossSection_HelpForm()
        {
            // Must run before LoadHelpContent, because richTextBox1 is only created here;
            // reversing the two calls would make the helpers throw NullReferenceException.
            InitializeComponent();
            LoadHelpContent();
        }

        /// <summary>
        /// Controls are added fill-first, then header, then button; WinForms docks later-added
        /// controls first, so the top panel and bottom button claim their space before the text box
        /// fills only what is left. The button's Height of 38 set after Size overrides the 30 given
        /// there.
        /// </summary>
        private void InitializeComponent()
        {
            richTextBox1 = new RichTextBox();
            btnClose     = new Button();
            panelHeader  = new Panel();
            lblTitle     = new Label();

            // Form
            Text            = "Cross Section - Help Guide";
            Size            = new Size(780, 650);
            StartPosition   = FormStartPosition.CenterParent;
            MinimumSize     = new Size(600, 400);
            Font            = new Font("Segoe UI", 11F);
            Icon            = Owner != null ? Owner.Icon : null;

            // Header Panel
            panelHeader.Dock      = DockStyle.Top;
            panelHeader.Height    = 48;
            panelHeader.BackColor = Color.FromArgb(30, 80, 140);
            panelHeader.Padding   = new Padding(12, 0, 0, 0);

            lblTitle.Text      = "Cross Section Tool — Help Guide";
            lblTitle.ForeColor = Color.White;
            lblTitle.Font      = new Font("Segoe UI", 13F, FontStyle.Bold);
            lblTitle.Dock      = DockStyle.Fill;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            panelHeader.Controls.Add(lblTitle);

            // RichTextBox
            richTextBox1.Dock        = DockStyle.Fill;
            richTextBox1.ReadOnly    = true;
            richTextBox1.BackColor   = Color.White;
            richTextBox1.BorderStyle = BorderStyle.None;
            richTextBox1.ScrollBars  = RichTextBoxScrollBars.Vertical;
            richTextBox1.Padding     = new Padding(8);
            richTextBox1.Font        = new Font("Segoe UI", 12F);

            // Close Button
            btnClose.Text      = "Close";
            btnClose.Size      = new Size(90, 30);
            btnClose.BackColor = Color.FromArgb(30, 80, 140);
            btnClose.ForeColor = Color.White;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Font      = new Font("Segoe UI", 10F, FontStyle.Bold);
            btnClose.Dock      = DockStyle.Bottom;
            btnClose.Height    = 38;
            btnClose.Click    += (s, e) => Close();

            Controls.Add(richTextBox1);
            Controls.Add(panelHeader);
            Controls.Add(btnClose);
        }

        /// <summary>
        /// Content appears in exactly the order of these calls, since every helper appends at the
        /// current end of the text.
        /// </summary>
        private void LoadHelpContent()
        {
            // Clearing first means a repeated call replaces the guide instead of appending a
            // second copy.
            richTextBox1.Clear();
            AppendHeading("Overview");
            AppendBody("The Cross Section application is used for interpretation (marking Horizons and Faults) and creating the geological Cross Section by utilizing Seismic images. It allows users to define scale (Horizontal and Vertical), interpret lines, and label features such as horizons and faults.");

            AppendHeading("Typical Workflow");
            // Items are numbered from 1 by AppendNumbered, so "Load image" becomes "1." and "Add
            // labels" becomes "7.".
            AppendNumbered(new string[] {
                "Load image (Seismic image file in .jpg format)",
                "Set scale (provide SP range and Time range and enter line name)",
                "Create Horizons or Faults in Horizon or Fault Managers",
                "Activate the Horizon or Fault (whatever you are interpreting)",
                "Mark Horizons / Faults",
                "Create Cross Section",
                "Add labels (Optional)"
            });

            AppendHeading("Step 1: Browse Image File");
            // The "Note:" item is picked out by its prefix in AppendBullets and shown in italic
            // grey with a warning marker instead of a bullet.
            AppendBullets(new string[] {
                "Click Browse Image File",
                "Note: Only .jpg files are supported. Your section must be in .jpg format.",
                "Select the seismic image you want to analyze.",
                "The image will load into the workspace."
            });

            AppendHeading("Step 2: Define Scale");
            AppendBody("Since the loaded image is NOT a SEGY file, it does not have Shot Point (SP) or Time information by default. The user must define the SP (Shotpoint) range and Time range.");
            AppendBullets(new string[] {
                "X min / X max: Define horizontal axis range (e.g. SP min: 92, SP max: 243)",
                "Y min / Y max: Define vertical axis range (e.g. Time: 0.5 to 3.2 seconds)",
                "Y Interval: Set tick interval for Y-axis",
                "Line Name: Enter a name for the line (e.g. OX-PBJ-04)",
                "Click Set Scale to apply"
            });

            AppendHeading("Step 3: Create Horizon");
            AppendBullets(new string[] {
                "Go to Horizons Manager > Manage Horizons",
                "Provide Horizon Name",
                "Pick any color for this Horizon",
                "Click Create button",
                "Close Horizon Manager",
                "Note: In the same way a Fault can be created using Fault Manager > Manage Faults"
            });

            AppendHeading("Step 4: Activate Horizon");
            AppendBody("Once a Horizon is created, activate it:");
            AppendBullets(new string[] {
                "Go to the Status Bar at the bottom",
                "Next to Horizon there is a dropdown list of Horizons",
                "Select the Horizon you want to activate from the dropdown",
                "The Status Bar color will change to the active Horizon color"
            });

            AppendHeading("Step 5: Interpret the Horizon");
            AppendBullets(new string[] {
                "Click Digitize",
                "Click on the image to trace points along a horizon or feature",
                "Once finished, double-click to end the segment",
                "One Horizon can have multiple segments — continue interpreting if needed",
                "Press ESC key when done — the Horizon will be deactivated",
                "Note: Faults can be interpreted in the same way"
            });

            AppendHeading("Horizon Thickness");
            AppendBullets(new string[] {
                "Adjust the thickness value to visually represent horizon thickness on the plot"
            });

            AppendHeading("Horizon Properties");
            AppendBullets(new string[] {
                "To rename a Horizon/Fault: Go to Horizon Manager > Properties tab",
                "Rename the Horizon and click Apply Changes",
                "Order of Horizons can be changed using the Up or Down arrow keys"
            });

            AppendHeading("Delete Horizon");
            AppendBullets(new string[] {
                "Go to Horizon Manager > Delete tab",
                "Select any Horizon from the list and click Delete Selected",
                "The selected Horizon will be deleted"
            });

            AppendHeading("Step 6: Create Cross Section");
            AppendBullets(new string[] {
                "Go to Horizon Manager > Properties tab",
                "Select a Horizon from the list",
                "For Fill, select the Pattern radio button",
                "Click Change button for Pattern and select a pattern",
                "Click Change button for Color and select a color",
                "Click Apply Changes",
                "Repeat for all Horizons"
            });

            AppendHeading("Background Opacity");
            AppendBullets(new string[] {
                "Use the Background Opacity slider to make the background image more or less visible"
            });

            AppendHeading("Start Labeling");
            AppendBullets(new string[] {
                "Click Start Labeling",
                "Add labels to digitized features",
                "Enter: X coordinate, Y coordinate, Font size, Label orientation",
                "Click Add — label will be added",
                "Click Undo to remove the last action"
            });

            // Appending leaves the caret at the end, so without resetting it the box would open
            // scrolled to the last section.
            richTextBox1.SelectionStart = 0;
            richTextBox1.ScrollToCaret();
        }

        /// <summary>
        /// Writes a blank line, the bold heading, then a rule of 80 underscores in a tiny
        /// light-grey font that acts as a divider beneath it.
        /// </summary>
        private void AppendHeading(string text)
        {
            // Collapsing the selection at the end makes the following SelectionFont and
            // SelectionColor apply to the text about to be appended rather than restyling existing
            // text.
            richTextBox1.SelectionStart  = richTextBox1.TextLength;
            richTextBox1.SelectionLength = 0;
            richTextBox1.SelectionFont   = new Font("Segoe UI", 11F, FontStyle.Bold);
            richTextBox1.SelectionColor  = Color.FromArgb(20, 60, 120);
            richTextBox1.AppendText("\n" + text + "\n");
            // The 4-point font keeps the underscore rule thin and short relative to the body text.
            richTextBox1.SelectionFont   = new Font("Segoe UI", 4F);
            richTextBox1.SelectionColor  = Color.FromArgb(180, 180, 180);
            richTextBox1.AppendText(new string('_', 80) + "\n");
        }

        /// <summary>
        /// Appends one paragraph in the body style, ending with a single newline, so consecutive
        /// bodies stack with no gap.
        /// </summary>
        private void AppendBody(string text)
        {
            richTextBox1.SelectionStart  = richTextBox1.TextLength;
            richTextBox1.SelectionLength = 0;
            richTextBox1.SelectionFont   = new Font("Segoe UI", 10F);
            richTextBox1.SelectionColor  = Color.FromArgb(40, 40, 40);
            richTextBox1.AppendText(text + "\n");
        }

        private void AppendBullets(string[] items)
        {
            foreach (var item in items)
            {
                richTextBox1.SelectionStart  = richTextBox1.TextLength;
                richTextBox1.SelectionLength = 0;

                // The prefix test is case-sensitive, so an item starting with "note:" would be
                // shown as an ordinary bullet.
                if (item.StartsWith("Note:"))
                {
                    richTextBox1.SelectionFont  = new Font("Segoe UI", 9.5F, FontStyle.Italic);
                    richTextBox1.SelectionColor = Color.FromArgb(100, 100, 100);
                    // Notes are indented five spaces against three for bullets, setting them
                    // slightly inside the list.
                    richTextBox1.AppendText("     ⚠ " + item + "\n");
                }
                else
                {
                    richTextBox1.SelectionFont  = new Font("Segoe UI", 10F);
                    richTextBox1.SelectionColor = Color.FromArgb(40, 40, 40);
                    richTextBox1.AppendText("   • " + item + "\n");
                }
            }
            // Ends the list with a blank line so the next heading is separated; this newline takes
            // the formatting of the last item.
            richTextBox1.AppendText("\n");
        }

        private void AppendNumbered(string[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                richTextBox1.SelectionStart  = richTextBox1.TextLength;
                richTextBox1.SelectionLength = 0;
                richTextBox1.SelectionFont   = new Font("Segoe UI", 10F);
                richTextBox1.SelectionColor  = Color.FromArgb(40, 40, 40);
                // For i = 2 and "Create Horizons…", this produces "   3.  Create Horizons…" on its
                // own line.
                richTextBox1.AppendText("   " + (i + 1) + ".  " + items[i] + "\n");
            }
            // Same trailing blank line as in AppendBullets, separating the numbered list from the
            // next section.
            richTextBox1.AppendText("\n");
        }
    }
}
