/*
 * Scanning, profile files, profile application and the auto and manual rules are checked against
 * the in-memory devices. Those devices keep their values for the whole process, so a fresh scan
 * after a write shows what the device itself now holds. The tests therefore rescan to prove that a
 * write reached the device and not only a Device object. For the same reason, some tests leave
 * values that later tests in the run still see.
 */
using DirectShowLib;
using System;
using System.IO;
using System.Linq;
using Xunit;

// The stand-in devices are shared by the whole process, and the window tests change the working
// folder, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VideoDeviceSettingsManager.Tests
{
    public class DeviceTests
    {
        /// <summary>
        /// Throws unless exactly one scanned device has the name; the result reflects the values
        /// last written to that device.
        /// </summary>
        public static Device Scan(string name) => Utility.ScanDevices().Devices.Single(x => x.DeviceName == name);

        public static string TempFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call creates a new empty
            // folder; nothing removes it.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ScanFindsTheDevicesWithOnlyTheirSupportedSettings()
        {
            var devices = Utility.ScanDevices().Devices;
            Assert.Equal(new[] { "Stand-in Camera", "Stand-in Capture Card" }, devices.Select(x => x.DeviceName));
            // The camera has six picture settings: Brightness, Contrast, Saturation, WhiteBalance,
            // BacklightCompensation and Gain. Hue is not among them, so its lookup gives null.
            Assert.Equal(6, devices[0].VideoProperties.Count);
            Assert.Equal(new[] { "Zoom", "Exposure", "Focus" }, devices[0].CameraProperties.Select(x => x.Name));
            Assert.Null(devices[0].GetVideoProperty(VideoProcAmpProperty.Hue));
            Assert.Equal(4, devices[1].VideoProperties.Count);
            Assert.Empty(devices[1].CameraProperties);
        }

        [Fact]
        public void ProfileRoundTripsThroughTheXmlFile()
        {
            Device camera = Scan("Stand-in Camera");
            // Focus runs from 0 to 250 in steps of 5, so 125 is accepted, and the profile then
            // captures a non-default value in manual.
            camera.GetCameraProperty(CameraControlProperty.Focus).SetValue(125, false);
            Profile profile = Utility.CreateProfile(camera);
            profile.Name = "Desk";
            var list = new ProfileList();
            list.Profiles.Add(profile);
            string file = Path.Combine(TempFolder(), "profile.xml");

            Assert.True(LoadSaveXML.Save(list, file));
            Profile loaded = LoadSaveXML.Load<ProfileList>(file).Profiles.Single();

            Assert.Equal("Desk", loaded.Name);
            Assert.Equal("Stand-in Camera", loaded.DeviceName);
            // One value for each of the camera's six picture settings.
            Assert.Equal(6, loaded.VideoValues.Count);
            CameraValue focus = loaded.CameraValues.Single(x => x.Property == CameraControlProperty.Focus);
            Assert.Equal(125, focus.Value);
            Assert.False(focus.Auto);
        }

        [Fact]
        public void ApplyProfileWritesEveryValueAndReportsOneOutOfRange()
        {
            Device card = Scan("Stand-in Capture Card");
            var profile = new Profile { DeviceName = card.DeviceName };
            profile.VideoValues.Add(new VideoValue { Property = VideoProcAmpProperty.Brightness, Value = 300 });
            profile.VideoValues.Add(new VideoValue { Property = VideoProcAmpProperty.Contrast, Value = 10 });
            profile.VideoValues.Add(new VideoValue { Property = VideoProcAmpProperty.Gain, Value = 10 });
            // A profile with no values writes nothing and still reports success.
            Assert.True(Utility.ApplyProfile(card, new Profile()));

            // Brightness 300 lies outside the card's range of 0 to 255, so the call reports
            // failure. Contrast 10 is still written, as the rescan shows, so a refused value does
            // not stop the rest.
            Assert.False(Utility.ApplyProfile(card, profile));
            Assert.Equal(10, Scan("Stand-in Capture Card").GetVideoProperty(VideoProcAmpProperty.Contrast).Value);

            profile.VideoValues[0].Value = 200;
            // Gain is still in the profile although the card lacks it, yet the result is true, so
            // a missing setting does not count as a failure.
            Assert.True(Utility.ApplyProfile(card, profile));
            Assert.Equal(200, card.GetVideoProperty(VideoProcAmpProperty.Brightness).Value);
        }

        [Fact]
        public void PropertiesKeepToTheModesTheDeviceHas()
        {
            Device camera = Scan("Stand-in Camera");
            // Both modes: a new value keeps the current mode, and reset goes back to auto.
            VideoProperty gain = camera.GetVideoProperty(VideoProcAmpProperty.Gain);
            // Gain is created by Range(0, 100, 1, 0, true). Writing 40 after switching to manual
            // keeps manual, and the reset returns it to 0 in auto.
            gain.Auto = false;
            gain.Value = 40;
            Assert.False(gain.Auto);
            gain.ResetValue();
            Assert.Equal(0, gain.Value);
            Assert.True(gain.Auto);
            // Manual only: a new value is sent in manual.
            VideoProperty contrast = camera.GetVideoProperty(VideoProcAmpProperty.Contrast);
            contrast.Value = 20;
            Assert.Equal(20, contrast.Value);
            // A setting the device refuses reads as its default, in manual.
            Guid iid = Guid.Empty;
            DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice)[1].Mon.BindToObject(null, null, ref iid, out object card);
            // The card has no Gain, so every call fails. GetValue then falls back to the given
            // default of 5, in manual.
            var lacking = new VideoProperty((IAMVideoProcAmp)card, VideoProcAmpProperty.Gain, 0, 10, 1, 5, VideoProcAmpFlags.Auto | VideoProcAmpFlags.Manual);
            Assert.False(lacking.GetValue(out int value, out bool auto));
            Assert.Equal(5, value);
            Assert.False(auto);
            Assert.False(lacking.SetValue(1, false));
        }
    }
}
