using System;
using System.Windows.Forms;

namespace My_Project
{
    static class Program
    {
        /// <summary>
        /// Opens the main window only when the stored licence key is valid for "Cross Section".
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            LicenseInfo info = LicenseManager.ValidateLicenseAsync(LicenseManager.CurrentLicenseKey).GetAwaiter().GetResult();
            if (!LicenseManager.IsFeatureEnabled("Cross Section", info))
            {
                MessageBox.Show(info?.Error ?? "This licence does not include Cross Section.", "Licence");
                return;
            }
            Application.Run(new Form45());
        }
    }
}
