/*
 * The built program is run under mono as a separate process, in a folder prepared with a
 * profile.xml, and its printed output is examined. MONO_TRACE_LISTENER sends trace output to
 * standard output so it can be read back. The cases cover a known profile, an unknown profile, a
 * missing device and an unreadable file.
 */
using DirectShowLib;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace VideoDeviceSettingsManager.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the built program as a user does, in the given working folder, and returns what it
        /// printed (its Debug.Print lines included).
        /// </summary>
        static string Run(string folder, string arguments)
        {
            // The program path is quoted so that spaces in the build folder survive.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VideoDeviceSettingsManager.exe") + "\" " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.EnvironmentVariables["MONO_TRACE_LISTENER"] = "Console.Out";
            using (Process process = Process.Start(start))
            {
                // Output is read to the end before waiting, so a full pipe cannot hold up the
                // child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
                return output;
            }
        }

        static string FolderWithProfile()
        {
            string folder = DeviceTests.TempFolder();
            var profile = new Profile { Name = "Evening", DeviceName = "Stand-in Capture Card" };
            profile.VideoValues.Add(new VideoValue { Property = VideoProcAmpProperty.Hue, Value = -45 });
            var list = new ProfileList();
            list.Profiles.Add(profile);
            LoadSaveXML.Save(list, Path.Combine(folder, "profile.xml"));
            return folder;
        }

        [Fact]
        public void CommandLineAppliesTheNamedProfileToItsDevice()
        {
            string output = Run(FolderWithProfile(), "-p Evening");
            // This line is printed by the device when it accepts the write, showing the name,
            // setting, value and mode.
            Assert.Contains("Stand-in Capture Card: Hue = -45 (Manual)", output);
            Assert.Contains("Set Stand-in Capture Card to Evening", output);
        }

        [Fact]
        public void CommandLineEndsQuietlyWithoutItsProfileOrDevice()
        {
            string folder = FolderWithProfile();
            // No profile is named Morning.
            Assert.DoesNotContain("Set", Run(folder, "-p Morning"));

            var list = LoadSaveXML.Load<ProfileList>(Path.Combine(folder, "profile.xml"));
            list.Profiles[0].DeviceName = "Unplugged Camera";
            LoadSaveXML.Save(list, Path.Combine(folder, "profile.xml"));
            // No scanned device has this name.
            Assert.DoesNotContain("Set", Run(folder, "-p Evening"));

            // Truncated XML makes Load give null. A folder with no profile file at all prints
            // nothing.
            File.WriteAllText(Path.Combine(folder, "profile.xml"), "<ProfileList><Profiles>");
            Assert.Null(LoadSaveXML.Load<ProfileList>(Path.Combine(folder, "profile.xml")));
            Assert.Equal("", Run(DeviceTests.TempFolder(), "-p Evening"));
            // Save reports false when the folder does not exist.
            Assert.False(LoadSaveXML.Save(list, Path.Combine(folder, "missing", "profile.xml")));
        }
    }
}
