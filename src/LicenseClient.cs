/*
 * Checks and requests software licences from a remote server, tying each request to an identifier
 * for the current machine. LicenseManager puts a licence key or trial details, plus GetMachineId's
 * result, into a JSON body and posts it to the server address held in application settings. The
 * reply becomes a LicenseInfo. HTTP and connection failures become a LicenseInfo with Valid false
 * and an Error text rather than an exception. IsFeatureEnabled reads such a result, and
 * CurrentLicenseKey keeps the key in settings.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Management;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace My_Project
{
    /// <summary>
    /// Json.NET fills these properties from the server's reply, matching names case-insensitively,
    /// so a field such as remaining_days sets Remaining_days.
    /// </summary>
    public class LicenseInfo
    {
        public bool Valid { get; set; }
        public int Remaining_days { get; set; }
        public string Product { get; set; }
        public string Activated { get; set; }
        public string Expires_at { get; set; }
        public string Error { get; set; }
        public string Name { get; set; }
        public string License_Type { get; set; }
        public string License_key { get; set; }
    }

    public static class LicenseManager
    {
        // The server's address is a setting, read at each call.
        private static string ApiBaseUrl => My_Project.Properties.Settings.Default.LicenseServerUrl;
        /// <summary>
        /// A single HttpClient is shared by every request this class sends.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        // Helper to get/set key in settings
        public static string CurrentLicenseKey
        {
            get { return My_Project.Properties.Settings.Default.LicenseKey; }
            set 
            { 
                My_Project.Properties.Settings.Default.LicenseKey = value; 
                // Save persists the new key, so it is still there on the next run.
                My_Project.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Uses the first BIOS serial number reported by WMI, trimmed. It falls back to the
        /// computer name when that serial is missing or empty, or when the query throws.
        /// </summary>
        public static string GetMachineId()
        {
            try {
                string serial = "";
                using (var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS")) {
                    foreach (ManagementObject wmi in searcher.Get()) {
                        serial += wmi["SerialNumber"]?.ToString();
                        // Only the first row is read.
                        break;
                    }
                }
                if (string.IsNullOrEmpty(serial)) serial = Environment.MachineName;
                
                return serial.Trim(); 
            } catch {
                return Environment.MachineName;
            }
        }

        // Async Validation Method
        public static async Task<LicenseInfo> ValidateLicenseAsync(string licenseKey)
        {
            try {
                string machineId = GetMachineId();
                // Serializes to an object with license_key and machine_id fields, named exactly as
                // written here.
                var values = new { license_key = licenseKey, machine_id = machineId };
                var json = JsonConvert.SerializeObject(values);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync($"{ApiBaseUrl}/validate", content);
                
                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // Fields missing from the reply keep their defaults, so a reply without valid
                    // reads as not valid.
                    return JsonConvert.DeserializeObject<LicenseInfo>(responseString);
                }
                else
                {
                    // The body is not read here. The message carries only the status name, for
                    // example "Server error: NotFound".
                    return new LicenseInfo { Valid = false, Error = "Server error: " + response.StatusCode.ToString() };
                }
            }
            catch (Exception ex)
            {
                return new LicenseInfo { Valid = false, Error = "Connection error: " + ex.Message };
            }
        }

        // Request Free Trial
        public static async Task<LicenseInfo> RequestFreeTrialAsync(string name, string email)
        {
            try {
                var values = new { name = name, email = email, product = "Geo Tools", machine_id = GetMachineId() };
                var json = JsonConvert.SerializeObject(values);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                var response = await client.PostAsync($"{ApiBaseUrl}/freetrial", content);
                // The body is read before the status check so that an error reply's message can be
                // reported.
                var responseString = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<LicenseInfo>(responseString);
                }
                else
                {
                    // If the body has no error field, the fixed fallback text is used. A body that
                    // is not JSON throws and is reported as a connection error.
                    dynamic err = JsonConvert.DeserializeObject(responseString);
                    return new LicenseInfo { Valid = false, Error = err?.error ?? "Trial request failed" };
                }
            }
            catch (Exception ex)
            {
                return new LicenseInfo { Valid = false, Error = "Connection error: " + ex.Message };
            }
        }

        /// <summary>
        /// A valid licence for any other product enables only the feature whose name equals Product
        /// exactly, with case counting.
        /// </summary>
        public static bool IsFeatureEnabled(string featureName, LicenseInfo info)
        {
            if (info == null || !info.Valid) return false;
            
            // "Full Features", "GeoTools Pro" or a free licence unlocks everything
            if (info.Product == "Full Features" || info.Product == "GeoTools Pro" || info.License_Type == "Free")
            {
                return true;
            }

            // Basic check matching product string
            return info.Product == featureName;
        }
    }
}
