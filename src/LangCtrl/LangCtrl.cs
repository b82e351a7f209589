using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LangCtrl
{
    /// <summary>
    /// Texte aus der Sprachdatei: eine Zeile "key=value" je Text.
    /// </summary>
    public class LangCtrl
    {
        private Dictionary<string, string> _messages = new Dictionary<string, string>();

        public LangCtrl(string file)
        {
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (pos > 0) _messages[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
            }
        }

        /// <summary>
        /// Returns the text of the key, or the key itself when the file has no such line.
        /// </summary>
        public string GetMessages(string key)
        {
            string text;
            return _messages.TryGetValue(key, out text) ? text : key;
        }
    }
}
