// Stand-in for the device's own storage behind Xamarin.Essentials' Preferences and SecureStorage:
// a JSON file of keys and values in the device's data folder, so a restart of the app keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    internal class DeviceStore
    {
        private static readonly object _lock = new object();
        private readonly string _fileName;

        public DeviceStore(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// The folder named by TORDEVO_DEVICE_DATA, else one in the temp folder; read at each use.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("TORDEVO_DEVICE_DATA");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "tordevo-device");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private string FilePath => Path.Combine(DataFolder, _fileName);

        public string Get(string key)
        {
            lock (_lock)
            {
                return Load().TryGetValue(key, out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        private Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }
    }
}
