/*
 * Holds one capture device's name and path together with the video and camera properties collected
 * for it. It also offers lookup by property id and a combined sequence of both lists.
 */
using DirectShowLib;
using System.Collections.Generic;
using System.Linq;

namespace VideoDeviceSettingsManager
{
    public class Device : BaseItem
    {
        public string DeviceName { get; }
        public string Path { get; }

        public List<VideoProperty> VideoProperties { get; } = new List<VideoProperty>();
        public List<CameraProperty> CameraProperties { get; } = new List<CameraProperty>();

        public Device(string DeviceName, string Path)
        {
            this.DeviceName = DeviceName;
            this.Path = Path;
        }

        public VideoProperty GetVideoProperty(VideoProcAmpProperty Property)
        {
            // Returns null when the id is absent and throws if the list holds it more than once.
            return VideoProperties.Where(x => x.Property == Property).SingleOrDefault();
        }

        public CameraProperty GetCameraProperty(CameraControlProperty Property)
        {
            return CameraProperties.Where(x => x.Property == Property).SingleOrDefault();
        }

        /// <summary>
        /// Yields video properties first, then camera ones, lazily on each enumeration.
        /// </summary>
        public IEnumerable<BaseProperty> AllProperties
        {
            get
            {
                foreach (BaseProperty Property in VideoProperties)
                    yield return Property;
                foreach (BaseProperty Property in CameraProperties)
                    yield return Property;
            }
        }
    }
}
