/*
 * Opens the settings window unless started with exactly "-p <profile name>". In that case it runs
 * without a window: it loads profile.xml from the working directory, picks the first profile with
 * that name, scans video devices, applies the profile to the first device whose name matches, and
 * exits. Any missing piece ends the run silently.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace VideoDeviceSettingsManager
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string[] args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so "-p Studio" gives a
            // length of 3.
            if (args?.Length == 3
                && args[1] == "-p"
                && !String.IsNullOrWhiteSpace(args[2]))
            {
                var profileList = LoadSaveXML.Load<ProfileList>("profile.xml");
                if (profileList == null) return;
                var profile = profileList.Profiles?.FirstOrDefault(x => x.Name == args[2]);
                if (profile == null) return;
                var deviceList = Utility.ScanDevices();
                // Identical cameras share the profile's device name; the first one found is set.
                var device = deviceList?.Devices?.FirstOrDefault(x => x.DeviceName == profile.DeviceName);
                if (device == null) return;
                string status = Utility.ApplyProfile(device, profile) ? "Set" : "Failed to set ";
                System.Diagnostics.Debug.Print("{0} {1} to {2}", status, device.DeviceName, profile.Name);
            }
            else Application.Run(new FormMain());
        }
    }
}
