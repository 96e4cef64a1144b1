// Stands in for the BepInEx mod loader: the plug-in attribute, its base class and its config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// Name and version are dropped here, while BepInEx keeps both on the attribute.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
        }

        public string GUID { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            Config = new Configuration.ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }

        protected Configuration.ConfigFile Config { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        // "Section.Key" to the value written in the file.
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Only reads the file; the BepInEx ConfigFile also writes bound entries with their
        /// defaults back to it, which this stub never does.
        /// </summary>
        public ConfigFile(string path)
        {
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] pair = line.Split('=', 2);
                if (line.StartsWith("["))
                {
                    section = line.Trim().Trim('[', ']');
                }
                else if (pair.Length == 2 && !line.StartsWith("#"))
                {
                    values[section + "." + pair[0].Trim()] = pair[1].Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
        {
            object value = values.TryGetValue(section + "." + key, out string text)
                ? Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return new ConfigEntry<T> { Value = (T)description.AcceptableValues.Clamp(value) };
        }
    }

    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    public class ConfigDescription
    {
        /// <summary>
        /// The description text is dropped, and Bind here needs a non-null range, while BepInEx
        /// accepts a description without acceptable values.
        /// </summary>
        public ConfigDescription(string description, AcceptableValueBase acceptableValues)
        {
            AcceptableValues = acceptableValues;
        }

        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T min;
        private readonly T max;

        public AcceptableValueRange(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public override object Clamp(object value)
        {
            if (min.CompareTo(value) > 0)
            {
                return min;
            }
            return max.CompareTo(value) < 0 ? max : value;
        }
    }
}
