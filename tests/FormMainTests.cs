/*
 * A real FormMain is opened in a new working folder for each test, so its relative profile.xml
 * belongs to that test alone. Each test works the window's controls, then checks the editor rows,
 * a rescan of the device, or the file. xUnit makes a new instance for each test and calls Dispose
 * afterwards, which closes that test's window. Some changes reach the device at once, while others
 * show only after Wait pumps messages for the editors' timers.
 */
using DirectShowLib;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VideoDeviceSettingsManager.Tests
{
    public class FormMainTests : IDisposable
    {
        FormMain form;

        /// <summary>
        /// Opens the window in a new working folder, which holds the given profiles as profile.xml.
        /// </summary>
        FormMain Open(params Profile[] profiles)
        {
            // This must happen before the form is built, because its field initializer loads the
            // profile file from the working folder.
            Environment.CurrentDirectory = DeviceTests.TempFolder();
            if (profiles.Length > 0)
                LoadSaveXML.Save(new ProfileList { Profiles = new BindingList<Profile>(profiles.ToList()) }, "profile.xml");
            form = new FormMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public void Dispose() => form?.Dispose();

        BasePropertyEditor Row(string name) => form.Rows.Single(x => x.Name == name).Editor;

        /// <summary>
        /// A row counts as shown when its value box is enabled; rows for settings the device lacks
        /// stay named but disabled.
        /// </summary>
        string[] EnabledRows() => form.Rows.Where(x => x.Editor.Value.Enabled).Select(x => x.Name).ToArray();

        /// <summary>
        /// Lets the editors' timers run, as the window's message loop does.
        /// </summary>
        static void Wait()
        {
            var watch = Stopwatch.StartNew();
            // The tests take 800 ms of message pumping as long enough for the pending timer work
            // to finish.
            while (watch.ElapsedMilliseconds < 800)
                Application.DoEvents();
        }

        [Fact]
        public void ChoosingADeviceShowsExactlyItsSettings()
        {
            Open();
            Assert.Equal("Stand-in Camera", ((Device)form.Devices.SelectedItem).DeviceName);
            // The camera's six picture and three lens settings.
            Assert.Equal(9, EnabledRows().Length);
            Assert.Equal(DeviceTests.Scan("Stand-in Camera").GetCameraProperty(CameraControlProperty.Zoom).Value, Row("Zoom").Value.Value);

            form.Devices.SelectedIndex = 1;
            Assert.Equal(new[] { "Brightness", "Contrast", "Hue", "Saturation" }, EnabledRows());
            // The card's Brightness range is 0 to 255, so the track takes its maximum from the
            // device now shown.
            Assert.Equal(255, Row("Brightness").Track.Maximum);
            Assert.Equal("Zoom", Row("Zoom").Name.Text);
        }

        [Fact]
        public void AValueSetInARowReachesTheDevice()
        {
            Open();
            // No Wait is needed: the value reaches the device and the track at once.
            Row("Brightness").Value.Value = 33;
            Assert.Equal(33, DeviceTests.Scan("Stand-in Camera").GetVideoProperty(VideoProcAmpProperty.Brightness).Value);
            Assert.Equal(33, Row("Brightness").Track.Value);
        }

        [Fact]
        public void TheAutoBoxSwitchesTheMode()
        {
            // The device is shared across tests, so Gain is reset here to put it back in auto at 0
            // whatever an earlier test left.
            DeviceTests.Scan("Stand-in Camera").GetVideoProperty(VideoProcAmpProperty.Gain).ResetValue();
            Open();
            BasePropertyEditor exposure = Row("Exposure");
            // Switching to manual reaches the device at once, while switching back to auto is
            // checked only after Wait.
            exposure.Auto.Checked = false;
            Assert.False(DeviceTests.Scan("Stand-in Camera").GetCameraProperty(CameraControlProperty.Exposure).Auto);
            Assert.True(exposure.Track.Enabled);

            exposure.Auto.Checked = true;
            Wait();
            Assert.True(DeviceTests.Scan("Stand-in Camera").GetCameraProperty(CameraControlProperty.Exposure).Auto);
            Assert.False(exposure.Track.Enabled);

            // A row emptied by ResetDisplay shows its property again, and a read still pending
            // when the device changes leaves the emptied row alone.
            BasePropertyEditor gain = Row("Gain");
            gain.ResetDisplay();
            gain.DisplayValues();
            Assert.True(gain.Auto.Checked);
            // The toggle leaves a read pending, and the device changes to the card before it runs.
            // The card has no Exposure, so the row must stay disabled.
            exposure.Auto.Checked = false;
            exposure.Auto.Checked = true;
            form.Devices.SelectedIndex = 1;
            Wait();
            Assert.False(exposure.Value.Enabled);
        }

        [Fact]
        public void ResetWritesTheDefaultInAuto()
        {
            Open();
            BasePropertyEditor whiteBalance = Row("WhiteBalance");
            whiteBalance.Auto.Checked = false;
            whiteBalance.Value.Value = 5000;
            // WhiteBalance is Range(2800, 6500, 10, 4600, true), so after 5000 in manual the reset
            // leaves 4600 in auto.
            whiteBalance.Reset.PerformClick();
            Wait();
            VideoProperty device = DeviceTests.Scan("Stand-in Camera").GetVideoProperty(VideoProcAmpProperty.WhiteBalance);
            Assert.Equal(4600, device.Value);
            Assert.True(device.Auto);
            Assert.Equal(4600, whiteBalance.Value.Value);
            Assert.True(whiteBalance.Auto.Checked);
        }

        [Fact]
        public void SaveWritesTheProfileWithItsDevice()
        {
            Open();
            form.ProfileName.Text = "Desk";
            form.Save.PerformClick();
            Profile saved = LoadSaveXML.Load<ProfileList>("profile.xml").Profiles.Single();
            Assert.Equal("Desk", saved.Name);
            Assert.Equal("Stand-in Camera", saved.DeviceName);
            // Zoom, Exposure and Focus, the camera's three lens settings.
            Assert.Equal(3, saved.CameraValues.Count);
        }

        [Fact]
        public void SavedProfilesAreListedAndEachEditIsSaved()
        {
            Open(new Profile { Name = "One", DeviceName = "Stand-in Camera" }, new Profile { Name = "Two", DeviceName = "Stand-in Capture Card" });
            Assert.Equal(2, form.Profiles.Rows.Count);
            // Cells[1] is the read-only Device column.
            Assert.Equal("Stand-in Capture Card", form.Profiles.Rows[1].Cells[1].Value);

            ((Profile)form.Profiles.Rows[0].DataBoundItem).Name = "Renamed";
            Assert.Equal("Renamed", LoadSaveXML.Load<ProfileList>("profile.xml").Profiles[0].Name);
            ((BindingList<Profile>)form.Profiles.DataSource).RemoveAt(1);
            Assert.Single(LoadSaveXML.Load<ProfileList>("profile.xml").Profiles);
        }

        [Fact]
        public void ApplyFromTheWindowSetsTheProfilesDevice()
        {
            var profile = new Profile { Name = "Dim", DeviceName = "Stand-in Camera" };
            profile.VideoValues.Add(new VideoValue { Property = VideoProcAmpProperty.Brightness, Value = -20 });
            Open(profile);
            // The card is selected first, so Apply has to switch the selection to the camera; the
            // selection change then refreshes the rows.
            form.Devices.SelectedIndex = 1;
            // Setting the current cell moves CurrentRow, which is what the Apply handler reads.
            form.Profiles.CurrentCell = form.Profiles.Rows[0].Cells[0];
            form.Apply.PerformClick();

            Assert.Equal(-20, DeviceTests.Scan("Stand-in Camera").GetVideoProperty(VideoProcAmpProperty.Brightness).Value);
            Assert.Equal("Stand-in Camera", ((Device)form.Devices.SelectedItem).DeviceName);
            Assert.Equal(-20, Row("Brightness").Value.Value);
        }
    }
}
