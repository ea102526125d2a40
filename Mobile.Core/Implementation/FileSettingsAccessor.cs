/*
 * Loads the settings once from a JSON file into a dictionary at construction. Reads come from
 * memory. Each Add rewrites the whole file, and reads and writes all lock the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mobile.Core.Interfaces;
using Newtonsoft.Json;

namespace Mobile.Core.Implementation
{
    /// <summary>
    /// Settings kept in one JSON file, written again on every Add.
    /// </summary>
    public class FileSettingsAccessor : ISettingsAccessor
    {
        private readonly string _path;
        private readonly Dictionary<string, object> _values;

        public FileSettingsAccessor(string path)
        {
            _path = path;
            _values = File.Exists(path)
                          ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                          : new Dictionary<string, object>();
        }

        public int ReadInt(string key)
        {
            lock (_values)
            {
                // Json.NET reads integers back as long, which Convert.ToInt32 narrows; a missing
                // key gives 0.
                return _values.TryGetValue(key, out var value) ? Convert.ToInt32(value) : 0;
            }
        }

        public bool ReadBoolean(string key)
        {
            lock (_values)
            {
                // A missing key gives false.
                return _values.TryGetValue(key, out var value) && Convert.ToBoolean(value);
            }
        }

        public void Add(string key, object value)
        {
            lock (_values)
            {
                _values[key] = value;
                // Creates the folder on the first write, since neither the folder nor the file may
                // exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.WriteAllText(_path, JsonConvert.SerializeObject(_values));
            }
        }
    }
}
