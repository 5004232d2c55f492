/*
 * Reads values from an ini file: "[section]" lines open a section and "key=value" lines give its
 * values. Section and key names match without regard to case; a missing file, section or key
 * gives the caller's default.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EldeVel.Controller.CommonGuiCommands.commands.FC.RunToolsguiCommands
{
    internal sealed class IniFile
    {
        private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public IniFile(string pFileName)
        {
            if (!File.Exists(pFileName))
                return;
            string section = string.Empty;
            foreach (string raw in File.ReadAllLines(pFileName))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (line.IndexOf('=') > 0 && !line.StartsWith(";"))
                {
                    string key = section + "\n" + line.Substring(0, line.IndexOf('=')).Trim();
                    if (!m_Values.ContainsKey(key))
                        m_Values[key] = line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
        }

        public string GetString(string pSection, string pKey, string pDefault)
        {
            string value;
            return m_Values.TryGetValue(pSection + "\n" + pKey, out value) ? value : pDefault;
        }
    }
}
