// Stand-in for BepInEx, the plug-in loader: the plug-in attribute and base class, config files and log sources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public readonly string GUID, Name;

        /// <summary>
        /// The version is dropped in this stub, while BepInEx keeps it as the plug-in's Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }
    }

    public static class Paths
    {
        /// <summary>Set by the loader; BepInEx/config under the working directory unless it says otherwise.</summary>
        public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"), false);
        }

        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    /// <summary>A config file of [Section] headers and Key = Value lines, read when opened and saved on every change.</summary>
    public class ConfigFile
    {
        private readonly Dictionary<string, Dictionary<string, string>> _sections = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> _descriptions = new Dictionary<string, string>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            string section = "";
            foreach (string raw in File.Exists(configPath) ? File.ReadAllLines(configPath) : new string[0])
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && eq > 0) Section(section)[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public string ConfigFilePath { get; }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            T value = defaultValue;
            if (Section(section).TryGetValue(key, out string text))
            {
                try
                {
                    value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text, true) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException)
                {
                    // A value that does not parse gives way to the default.
                }
            }
            _descriptions[section + "\n" + key] = description;
            // Each call builds a new entry in this stub, while BepInEx returns the entry already
            // bound to that section and key.
            return new ConfigEntry<T>(this, section, key, value);
        }

        internal void Write(string section, string key, object value)
        {
            Section(section)[key] = value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
            Save();
        }

        private Dictionary<string, string> Section(string name)
        {
            if (!_sections.TryGetValue(name, out Dictionary<string, string> values)) _sections[name] = values = new Dictionary<string, string>();
            return values;
        }

        private void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in _sections)
            {
                text.Append('[').Append(section.Key).AppendLine("]");
                foreach (KeyValuePair<string, string> pair in section.Value)
                {
                    // Only the description is written above a key here, while BepInEx also writes
                    // comment lines giving the setting's type and default value.
                    if (_descriptions.TryGetValue(section.Key + "\n" + pair.Key, out string description)) text.AppendLine("## " + description);
                    text.AppendLine(pair.Key + " = " + pair.Value);
                }
                text.AppendLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, text.ToString());
        }
    }

    public sealed class ConfigEntry<T>
    {
        private readonly ConfigFile _file;
        private readonly string _section, _key;
        private T _value;

        internal ConfigEntry(ConfigFile file, string section, string key, T value)
        {
            _file = file;
            _section = section;
            _key = key;
            Value = value;
        }

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                _file.Write(_section, _key, value);
            }
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>Prints each line to the console as it comes.</summary>
    public class ManualLogSource
    {
        private readonly string _name;

        public ManualLogSource(string sourceName) { _name = sourceName; }

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);

        /// <summary>
        /// Goes straight to standard output, while BepInEx hands each message to its log listeners,
        /// such as its console and log file.
        /// </summary>
        private void Write(string level, object data) => Console.WriteLine("[" + level + ": " + _name + "] " + data);
    }
}
