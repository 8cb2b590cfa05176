/*
 * Reads and writes INI files (config.ini, SelteNia.ini, ProDownload.INI, ...) the way the Windows
 * profile API does: [section] headers, key=value lines, names matched without regard to case,
 * the default returned when a file, section or key is missing, and the file created on the first
 * write. Lines that are no key (comments, blanks) are kept as they are when the file is rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace FaPiaoService.PellaTix.CommonBase.Config
{
    public class IniFile
    {
        private static readonly object Sync = new object();
        public string FileName;

        public IniFile(string fileName)
        {
            FileName = fileName;
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            lock (Sync)
            {
                List<string> lines = Load();
                int i = FindKey(lines, section, key);
                if (i < 0) return defaultValue;
                string value = lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
                if (value.Length > 1 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                    value = value.Substring(1, value.Length - 2);
                return value;
            }
        }

        public void WriteString(string section, string key, string value)
        {
            lock (Sync)
            {
                List<string> lines = Load();
                int i = FindKey(lines, section, key);
                if (i >= 0)
                {
                    lines[i] = key + "=" + value;
                }
                else
                {
                    int s = FindSection(lines, section);
                    if (s < 0)
                    {
                        lines.Add("[" + section + "]");
                        lines.Add(key + "=" + value);
                    }
                    else
                    {
                        int end = s + 1;
                        while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
                        while (end > s + 1 && lines[end - 1].Trim().Length == 0) end--;
                        lines.Insert(end, key + "=" + value);
                    }
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(FileName));
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                File.WriteAllLines(FileName, lines.ToArray(), Encoding.Default);
            }
        }

        public void WriteInt(string section, string key, int value)
        {
            WriteString(section, key, value.ToString());
        }

        private List<string> Load()
        {
            if (!File.Exists(FileName)) return new List<string>();
            return new List<string>(File.ReadAllLines(FileName, Encoding.Default));
        }

        private static int FindSection(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                string l = lines[i].Trim();
                if (l.StartsWith("[") && l.EndsWith("]") && string.Equals(l.Substring(1, l.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int s = FindSection(lines, section);
            if (s < 0) return -1;
            for (int i = s + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                int eq = lines[i].IndexOf('=');
                if (eq > 0 && !lines[i].TrimStart().StartsWith(";") && string.Equals(lines[i].Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
