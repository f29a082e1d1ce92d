using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using My_Project;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrossSection.Tests
{
    /// <summary>
    /// Drives the program's windows as a user would, and answers the dialogs they open.
    /// </summary>
    static class Ui
    {
        private static int depth;

        static Ui()
        {
            // The user's own settings and data stay untouched: both live under a temporary home.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", TempFolder());
            NewDataFolder();
        }

        public static string TempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "cross-section-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Gives the program a new, empty data folder and returns it.</summary>
        public static string NewDataFolder()
        {
            string home = TempFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Geo Tools", "Cross Section");
        }

        public static ApplicationSettingsBase Settings => (ApplicationSettingsBase)typeof(LicenseManager).Assembly
            .GetType("My_Project.Properties.Settings").GetProperty("Default").GetValue(null);

        public static T Get<T>(object owner, string field)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance);
                if (info != null) return (T)info.GetValue(owner);
            }
        }

        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public static T Find<T>(Control root, string text, int index = 0) where T : Control =>
            All(root).OfType<T>().Where(c => c.Text.Replace("&", "") == text).ElementAt(index);

        /// <summary>A user's click: only a visible, enabled button reacts.</summary>
        public static void Click(Control root, string text, int index = 0) => Find<Button>(root, text, index).PerformClick();

        /// <summary>Raises a mouse event of a control at a pixel, as the window system does.</summary>
        public static void Mouse(Control control, string kind, int x, int y, int clicks = 1)
        {
            var args = new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0);
            typeof(Control).GetMethod("OnMouse" + kind, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        public static void Key(Form form, Keys key) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(key) });

        /// <summary>
        /// Runs act; each modal dialog that opens meanwhile gets the next answer in turn. A dialog
        /// with no answer left is cancelled and fails the test, so nothing waits for a person.
        /// </summary>
        public static void WithDialogs(Action act, params Action<Form>[] answers)
        {
            // An answer may itself expect dialogs: only the innermost call answers, and only
            // dialogs that open after it starts.
            int level = ++depth;
            var queue = new Queue<Action<Form>>(answers);
            var handled = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var failures = new List<string>();
            var answered = new List<Form>();
            DateTime deadline = DateTime.Now.AddSeconds(30);
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    if (level != depth) return;
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !handled.Contains(f)).ToList())
                    {
                        handled.Add(dialog);
                        if (queue.Count == 0)
                        {
                            failures.Add("Unexpected dialog " + dialog.Text + ": " + MessageOf(dialog) + string.Join(" ", All(dialog).Select(c => c.Text)));
                            dialog.DialogResult = DialogResult.Cancel;
                            continue;
                        }
                        // Answered from the message loop, outside the tick, so that a dialog
                        // the answer opens is answered in turn.
                        Action<Form> answer = queue.Dequeue();
                        answered.Add(dialog);
                        deadline = DateTime.Now.AddSeconds(30);
                        dialog.BeginInvoke((Action)(() =>
                        {
                            try { answer(dialog); }
                            catch (Exception ex) { failures.Add(ex.ToString()); dialog.DialogResult = DialogResult.Cancel; }
                        }));
                    }
                    // An answer that leaves its dialog open fails instead of waiting for ever.
                    if (DateTime.Now > deadline)
                        foreach (Form dialog in answered.Where(f => f.Visible))
                        {
                            failures.Add("Dialog left open: " + dialog.Text);
                            dialog.DialogResult = DialogResult.Cancel;
                        }
                };
                timer.Start();
                try { act(); }
                finally { depth--; }
            }
            Assert.True(failures.Count == 0, string.Join("\n", failures));
            Assert.Empty(queue);
        }

        /// <summary>Answers a message box with one of its buttons, after checking its text.</summary>
        public static Action<Form> Press(string button, string message = null) => dialog =>
        {
            if (message != null) Assert.Contains(message, MessageOf(dialog));
            Click(dialog, button);
        };

        private static string MessageOf(Form dialog) =>
            dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(dialog) as string ?? "";

        /// <summary>Answers a colour dialog with a colour, then OK.</summary>
        public static Action<Form> PickColor(Color color) => dialog =>
        {
            var owner = Get<ColorDialog>(dialog, "owner");
            owner.Color = color;
            dialog.DialogResult = DialogResult.OK;
        };

        /// <summary>Answers an open-file dialog with a file, then OK.</summary>
        public static Action<Form> OpenFile(string path) => dialog =>
        {
            var owner = Get<FileDialog>(dialog, "owner");
            Get<ComboBox>(owner, "fileNameComboBox").Text = path;
            Get<Button>(owner, "openSaveButton").PerformClick();
        };

        /// <summary>Closes a window, as its close box would.</summary>
        public static Action<Form> Close(Action<Form> check = null) => dialog =>
        {
            check?.Invoke(dialog);
            dialog.Close();
        };
    }
}
