// Stand-in for the vendor's language-file reader: applies control texts and loads string tables from a language file.
//
// Language file format (UTF-8 text, INI-like):
//   [SectionName]        starts a section; section names match without regard to case.
//   key=value            an entry of the current section, split at the first '='; key and value are trimmed.
//                        In a value, \n stands for a line break and \\ for a backslash. Later duplicates win.
//   ; or # at the start  a comment line; blank lines and lines before the first section are ignored.
//   [Controls]           entries name=Text: the root control whose Name is "name", and every descendant
//                        control with that Name, get Text set to the value.
//   Any other section    a string table, read by ReadLanguageResource and keyed by the key in lower case.
// A file name that is null, empty or names no existing file leaves texts and tables unchanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Nova.Resource.Language
{
    public static class MultiLanguageUtils
    {
        private const string ControlsSection = "Controls";

        /// <summary>
        /// Sets the Text of the root and of each descendant whose Name is a key of the [Controls] section.
        /// </summary>
        public static void UpdateLanguage(string langFileName, System.Windows.Forms.Control root)
        {
            if (root == null)
            {
                return;
            }
            Dictionary<string, string> texts = ReadSection(langFileName, ControlsSection);
            if (texts == null || texts.Count == 0)
            {
                return;
            }
            ApplyTexts(root, texts);
        }

        /// <summary>
        /// Replaces table with a new one holding the section's entries, keyed by the key in lower case.
        /// </summary>
        public static void ReadLanguageResource(string langFileName, string section, ref Hashtable table)
        {
            Dictionary<string, string> entries = ReadSection(langFileName, section);
            if (entries == null)
            {
                return;
            }
            Hashtable result = new Hashtable();
            foreach (KeyValuePair<string, string> entry in entries)
            {
                result[entry.Key.ToLower()] = entry.Value;
            }
            table = result;
        }

        private static void ApplyTexts(System.Windows.Forms.Control control, Dictionary<string, string> texts)
        {
            string text;
            if (!string.IsNullOrEmpty(control.Name) && texts.TryGetValue(control.Name, out text))
            {
                control.Text = text;
            }
            foreach (System.Windows.Forms.Control child in control.Controls)
            {
                ApplyTexts(child, texts);
            }
        }

        /// <summary>
        /// Returns the entries of a section (empty if the section is absent), or null if the file does not exist.
        /// </summary>
        private static Dictionary<string, string> ReadSection(string langFileName, string section)
        {
            if (string.IsNullOrEmpty(langFileName) || !File.Exists(langFileName))
            {
                return null;
            }
            Dictionary<string, string> entries = new Dictionary<string, string>();
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(langFileName, Encoding.UTF8))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                {
                    continue;
                }
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    inSection = string.Equals(name, section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (!inSection || eq <= 0)
                {
                    continue;
                }
                entries[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1).Trim());
            }
            return entries;
        }

        private static string Unescape(string value)
        {
            if (value.IndexOf('\\') < 0)
            {
                return value;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length && (value[i + 1] == 'n' || value[i + 1] == '\\'))
                {
                    sb.Append(value[i + 1] == 'n' ? '\n' : '\\');
                    i++;
                }
                else
                {
                    sb.Append(value[i]);
                }
            }
            return sb.ToString();
        }
    }
}
