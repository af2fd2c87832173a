// Replacement for I2 Localization's ScriptLocalization: terms come from the game's language file,
// Resources/I2Languages.csv (Key,English); a term that is not there reads as itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        private static Dictionary<string, string> terms;

        /// <summary>
        /// FixForRTL is ignored here; I2 uses it to fix right-to-left text.
        /// </summary>
        public static string Get(string Term, bool FixForRTL = true)
        {
            if (Term == null)
            {
                return null;
            }
            string text;
            return Terms.TryGetValue(Term, out text) ? text : Term;
        }

        public static string GetWithPara(string Term, Dictionary<string, string> para, bool FixForRTL = true)
        {
            string text = Get(Term, FixForRTL);
            if (para != null)
            {
                foreach (KeyValuePair<string, string> pair in para)
                {
                    text = text.Replace("{" + pair.Key + "}", pair.Value);
                }
            }
            return text;
        }

        public static string GetWithMultyContents(string Term, bool FixForRTL, params string[] contents)
        {
            string text = Get(Term, FixForRTL);
            for (int i = 0; i < contents.Length; i++)
            {
                text = text.Replace("{" + i + "}", contents[i]);
            }
            return text;
        }

        private static Dictionary<string, string> Terms
        {
            get
            {
                if (terms == null)
                {
                    terms = new Dictionary<string, string>();
                    string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
                    if (File.Exists(path))
                    {
                        List<List<string>> rows = ReadCsv(File.ReadAllText(path));
                        // Row 0 is taken as the header and skipped. Only the second column is
                        // read, so every term comes out in English, unlike I2, which follows the
                        // current language.
                        for (int i = 1; i < rows.Count; i++)
                        {
                            if (rows[i].Count > 1)
                            {
                                terms[rows[i][0]] = rows[i][1];
                            }
                        }
                    }
                }
                return terms;
            }
        }

        private static List<List<string>> ReadCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
