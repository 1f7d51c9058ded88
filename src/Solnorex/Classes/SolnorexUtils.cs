/*
 * Saves an object as indented JSON to a device map file under the application's base directory and
 * reads it back as a requested type. Both directions build the path from the base directory plus a
 * fixed relative path and normalise the separators for the running platform. Both hold the same
 * lock while touching the file, so a save and a read on one instance don't overlap. After a
 * successful read, a writable public StorageHandler property on the result, if present, is pointed
 * back at this instance.
 */
using HomeSeerAPI;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Reflection;

namespace HSPI_Solnorex.Solnorex.Classes
{
    internal class SolnorexUtils
    {
        readonly IHSApplication _hs;
        string confPath = "/Config/solnorex-devicemap.json";
        object locker = new object();

        public SolnorexUtils(IHSApplication hs)
        {
            _hs = hs;
        }
        /// <summary>
        /// Separators are swapped for the platform, then doubled ones collapse in a single pass.
        /// For example, "C:\App\" + "/Config/solnorex-devicemap.json" first becomes
        /// "C:\App\\Config\solnorex-devicemap.json", then "C:\App\Config\solnorex-devicemap.json".
        /// </summary>
        static string FixPath(string path)
        {
            var tempPath = path;
            try
            {
                var os = Environment.OSVersion.Platform;
                if (!String.IsNullOrEmpty(tempPath))
                {
                    if (os == PlatformID.Unix || (int)os == 128 || os == PlatformID.MacOSX)
                    {
                        tempPath = tempPath.Replace("\\", "/");
                        tempPath = tempPath.Replace("//", "/");
                    }
                    else
                    {
                        tempPath = tempPath.Replace("/", "\\");
                        tempPath = tempPath.Replace("\\\\", "\\");
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return tempPath;
        }
        public void Save(object obj)
        {
            lock (locker)
            {
                var pathInnerDir = AppDomain.CurrentDomain.BaseDirectory;
                var path = pathInnerDir + confPath;
                var outPath = FixPath(path);
                // FileMode.Create truncates an existing file, so each save replaces the whole map.
                using (var fs = File.Open(outPath, FileMode.Create))
                using (var sw = new StreamWriter(fs))
                using (var jw = new JsonTextWriter(sw))
                {
                    jw.Formatting = Formatting.Indented;
                    var serializer = new JsonSerializer();
                    serializer.Serialize(jw, obj);
                }
            }
        }

        /// <summary>
        /// Returns false and leaves settings at default when the file is missing or unreadable, or
        /// when its JSON doesn't fit T. A JSON null leaves settings null; the StorageHandler lookup
        /// then fails inside the inner try, and the method still returns true.
        /// </summary>
        public bool TryRetrieve<T>(out T settings)
        {
            settings = default(T);

            try
            {
                var pathInnerDir = AppDomain.CurrentDomain.BaseDirectory;
                var path = pathInnerDir + confPath;
                string rawData;
                string inPath = FixPath(path);
                lock (locker)
                {
                    using (var sr = File.OpenText(inPath))
                    {
                        rawData = sr.ReadToEnd();
                    }
                }
                settings = JsonConvert.DeserializeObject<T>(rawData);
                try
                {
                    PropertyInfo pi = settings.GetType().GetProperty("StorageHandler", BindingFlags.Public | BindingFlags.Instance);
                    if ((pi != null) && (pi.CanWrite))
                        pi.SetValue(settings, this, null);
                }
                catch
                {
                    Console.WriteLine("StorageHandler Property does not exist");
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception TryRetrieve: " + ex);
                return false;
            }
        }
    }
}
