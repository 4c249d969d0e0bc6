// Stand-in for the SharpConfig library, which is not served here: a small working
// configuration-file reader and writer with only the members that HexGenSizer calls.
// The file holds a line "[Name]" for each section and a line "Name = Value" for each setting
// of the section above it; blank lines are skipped and any other line is refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SharpConfig
{
    public class Configuration : IEnumerable<Section>
    {
        private readonly List<Section> _Sections = new List<Section>();

        public void Add(Section section)
        {
            _Sections.Add(section);
        }

        public void Remove(string sectionName)
        {
            _Sections.RemoveAll(section => section.Name == sectionName);
        }

        public void Remove(Section section)
        {
            _Sections.Remove(section);
        }

        public IEnumerator<Section> GetEnumerator()
        {
            return _Sections.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void SaveToFile(string path)
        {
            using (StreamWriter writer = new StreamWriter(path))
            {
                foreach (Section section in _Sections)
                {
                    writer.WriteLine("[" + section.Name + "]");
                    foreach (Setting setting in section)
                    {
                        writer.WriteLine(setting.Name + " = " + setting.StringValue);
                    }
                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Throws on a missing file, on a line that is neither a section nor a setting, and on a
        /// setting before the first section.
        /// </summary>
        public static Configuration LoadFromFile(string path)
        {
            Configuration configuration = new Configuration();
            foreach (string fileLine in File.ReadAllLines(path))
            {
                string line = fileLine.Trim();
                int equals = line.IndexOf('=');
                if (line.Length == 0)
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    configuration.Add(new Section(line.Substring(1, line.Length - 2)));
                }
                else if (equals > 0 && configuration._Sections.Count > 0)
                {
                    Setting setting = new Setting(line.Substring(0, equals).Trim());
                    setting.StringValue = line.Substring(equals + 1).Trim();
                    configuration._Sections[configuration._Sections.Count - 1].Add(setting);
                }
                else
                {
                    throw new FormatException("Invalid line in " + path + ": " + fileLine);
                }
            }
            return configuration;
        }
    }

    public class Section : IEnumerable<Setting>
    {
        private readonly List<Setting> _Settings = new List<Setting>();

        public Section(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Add(Setting setting)
        {
            _Settings.Add(setting);
        }

        /// <summary>
        /// One setting per public instance property of obj that has a getter, holding the value's
        /// ToString() text.
        /// </summary>
        public static Section FromObject<T>(string name, T obj)
        {
            Section section = new Section(name);
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetGetMethod() != null && property.GetIndexParameters().Length == 0)
                {
                    Setting setting = new Setting(property.Name);
                    setting.StringValue = Convert.ToString(property.GetValue(obj, null));
                    section.Add(setting);
                }
            }
            return section;
        }

        public IEnumerator<Setting> GetEnumerator()
        {
            return _Settings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Setting
    {
        public Setting(string name)
        {
            Name = name;
            StringValue = "";
        }

        public string Name { get; }

        public string StringValue { get; set; }

        public bool BoolValue
        {
            get { return bool.Parse(StringValue); }
            set { StringValue = value.ToString(); }
        }

        public bool IsArray
        {
            get { return StringValue.StartsWith("{") && StringValue.EndsWith("}"); }
        }
    }
}
