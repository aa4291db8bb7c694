/*
 * Reads and writes one object as XML through XmlSerializer, turning every missing file or error
 * into a null or false result, so callers check the return value instead of catching exceptions.
 */
using System.IO;
using System.Xml.Serialization;

namespace VideoDeviceSettingsManager
{
    public static class LoadSaveXML
    {
        public static T Load<T>(string fileName) where T : class
        {
            if (!File.Exists(fileName))
                return null;
            try
            {
                using (var stream = File.OpenText(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    return serializer.Deserialize(stream) as T;
                }
            }
            catch { }
            return null;
        }

        public static bool Save<T>(T obj, string fileName) where T : class
        {
            try
            {
                // StreamWriter creates or truncates the file before serializing, so a
                // serialization error returns false after the old contents are already gone.
                using (StreamWriter write = new StreamWriter(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(write, obj);
                    return true;
                }
            }
            catch { }
            return false;
        }
    }
}
