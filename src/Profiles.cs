/*
 * Defines the data model kept in the profile XML: a list of named profiles, each holding a
 * device's identity plus captured video-processing and camera-control settings. Every class
 * derives from BaseItem, and setters go through SetField or SetBindingList with the property's
 * name. List setters also pass a handler that calls OnPropertyChanged with the list's own property
 * name. Name, DeviceName, Path and each value's fields serialize as XML attributes, and the lists
 * serialize as child elements.
 */
using DirectShowLib;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace VideoDeviceSettingsManager
{
    public class ProfileList : BaseItem
    {
        private BindingList<Profile> _Profiles;

        /// <summary>
        /// Starts with an empty list so callers can add profiles without a null check.
        /// </summary>
        public ProfileList()
        {
            Profiles = new BindingList<Profile>();
        }

        public BindingList<Profile> Profiles
        {
            get => _Profiles;
            set => SetBindingList(ref _Profiles, value, (s, e) => OnPropertyChanged("Profiles"), "Profiles");
        }
    }

    public class Profile : BaseItem
    {
        private string _Name;
        private string _DeviceName;
        private string _Path;
        private BindingList<VideoValue> _VideoValues;
        private BindingList<CameraValue> _CameraValues;

        /// <summary>
        /// Both lists start empty, so CreateProfile can add to them straight away.
        /// </summary>
        public Profile()
        {
            VideoValues = new BindingList<VideoValue>();
            CameraValues = new BindingList<CameraValue>();
        }

        [XmlAttribute]
        public string Name
        {
            // A blank or whitespace name reads back as the placeholder, and because XmlSerializer
            // serializes through the getter, the saved attribute holds that placeholder text
            // instead of an empty value.
            get => String.IsNullOrWhiteSpace(_Name) ? "<Unknown>" : _Name;
            set => SetField(ref _Name, value, "Name");
        }

        [XmlAttribute]
        public string DeviceName
        {
            get => String.IsNullOrWhiteSpace(_DeviceName) ? "<Unknown>" : _DeviceName;
            set => SetField(ref _DeviceName, value, "DeviceName");
        }

        [XmlAttribute]
        public string Path
        {
            // Path has no placeholder; a null value leaves the attribute out of the XML.
            get => _Path;
            set => SetField(ref _Path, value, "Path");
        }

        public BindingList<VideoValue> VideoValues
        {
            get => _VideoValues;
            set => SetBindingList(ref _VideoValues, value, (s, e) => OnPropertyChanged("VideoValues"), "VideoValues");
        }

        public BindingList<CameraValue> CameraValues
        {
            get => _CameraValues;
            set => SetBindingList(ref _CameraValues, value, (s, e) => OnPropertyChanged("CameraValues"), "CameraValues");
        }

        /// <summary>
        /// Unlike Utility.CreateProfile, this copies the device name into Name and leaves
        /// DeviceName unset, so DeviceName reads as the placeholder; a device with no properties
        /// still yields a profile with empty lists.
        /// </summary>
        public static Profile CreateProfile(Device device)
        {
            if (device == null) return null;
            Profile profile = new Profile()
            {
                Name = device.DeviceName,
                Path = device.Path,
            };
            // Values are snapshotted at call time, so later changes on the device are not
            // reflected in the profile.
            foreach (VideoProperty videoProperty in device.VideoProperties)
            {
                profile.VideoValues.Add(new VideoValue()
                {
                    Property = videoProperty.Property,
                    Value = videoProperty.Value,
                    Auto = videoProperty.Auto,
                });
            }
            foreach (CameraProperty cameraProperty in device.CameraProperties)
            {
                profile.CameraValues.Add(new CameraValue()
                {
                    Property = cameraProperty.Property,
                    Value = cameraProperty.Value,
                    Auto = cameraProperty.Auto,
                });
            }
            return profile;
        }
    }

    public class CameraValue : BaseValue<CameraControlProperty, CameraControlFlags>
    {
    }

    public class VideoValue : BaseValue<VideoProcAmpProperty, VideoProcAmpFlags>
    {
    }

    /// <summary>
    /// Generic over the property enum so the video and camera variants share one stored triple of
    /// property, value and auto flag.
    /// </summary>
    public class BaseValue<PropertyType, PropertyFlags> : BaseItem
    {
        private PropertyType _Property;
        private int _Value = 0;
        private bool _Auto;

        [XmlAttribute]
        public PropertyType Property
        {
            get => _Property;
            set => SetField(ref _Property, value, "Property");
        }

        /// <summary>
        /// XmlSerializer omits the attribute when Value equals the DefaultValue, and a missing
        /// attribute leaves the field at its initial 0, so a zero survives the round trip.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public int Value
        {
            get => _Value;
            set => SetField(ref _Value, value, "Value");
        }

        /// <summary>
        /// The same default rule applies here: Auto is written only when true.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool Auto
        {
            get => _Auto;
            set => SetField(ref _Auto, value, "Auto");
        }
    }
}
