// Replacement for BepInEx, the plugin loader, which is not on these machines: only the members the
// plugin calls, written from its calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is ignored in this stub, while BepInEx parses it and keeps it as
        /// the attribute's Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            // The loader keeps each plugin's settings under the folder the program runs from.
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        protected ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string name;

        public ManualLogSource(string name) { this.name = name; }

        public void LogInfo(object data) { Console.WriteLine("[Info:" + name + "] " + data); }
        public void LogError(object data) { Console.WriteLine("[Error:" + name + "] " + data); }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public ConfigFile(string path)
        {
            // A missing file leaves every entry at its default; BepInEx would also create the file
            // and write the bound defaults into it, which this stub never does.
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (!line.StartsWith("#") && eq > 0)
                    values[section + "." + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            return Bind(section, key, defaultValue, new ConfigDescription(description));
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue,
            ConfigDescription configDescription)
        {
            string text;
            ConfigEntry<T> entry = new ConfigEntry<T>(configDescription.AcceptableValues);
            entry.Value = values.TryGetValue(section + "." + key, out text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return entry;
        }
    }

    public class ConfigEntry<T>
    {
        private readonly AcceptableValueBase acceptableValues;
        private T value;

        internal ConfigEntry(AcceptableValueBase acceptableValues) { this.acceptableValues = acceptableValues; }

        public T Value
        {
            get { return value; }
            set { this.value = acceptableValues == null ? value : (T)acceptableValues.Clamp(value); }
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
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
            T v = (T)value;
            return v.CompareTo(min) < 0 ? min : v.CompareTo(max) > 0 ? max : v;
        }
    }
}
