/*
 * Converts values to and from PHP's serialize text. Serialize walks a value recursively into a
 * StringBuilder. Deserialize turns the text into UTF-8 bytes and parses them with Read, Expect and
 * ReadTo, which all advance the shared cursor _pos over _data, so one instance parses only one
 * text at a time. Reading yields only null, bool, int, double, string or Hashtable, so any other
 * written type comes back as a string.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace ImageUtilities
{
    /// <summary>
    /// PHP's serialize format: s:3:"abc"; i:5; b:1; d:0.5; N; and a:n:{key;value;...} for a
    /// Hashtable. String lengths count UTF-8 bytes, as PHP does.
    /// </summary>
    public class PHPserializer
    {
        private byte[] _data;
        private int _pos;

        public string Serialize(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private void Write(StringBuilder sb, object value)
        {
            if (value == null) sb.Append("N;");
            else if (value is bool) sb.Append("b:").Append((bool)value ? 1 : 0).Append(';');
            else if (value is int) sb.Append("i:").Append(((int)value).ToString(CultureInfo.InvariantCulture)).Append(';');
            else if (value is double) sb.Append("d:").Append(((double)value).ToString("R", CultureInfo.InvariantCulture)).Append(';');
            else if (value is Hashtable)
            {
                Hashtable hash = (Hashtable)value;
                sb.Append("a:").Append(hash.Count).Append(":{");
                // Hashtable enumeration order is not insertion order, so pairs may be written in a
                // different order than they were added.
                foreach (DictionaryEntry entry in hash)
                {
                    Write(sb, entry.Key);
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else
            {
                // Any other type is written as its invariant string; the length counts UTF-8
                // bytes, so "Größe" is 5 characters but s:7.
                string s = Convert.ToString(value, CultureInfo.InvariantCulture);
                sb.Append("s:").Append(Encoding.UTF8.GetByteCount(s)).Append(":\"").Append(s).Append("\";");
            }
        }

        /// <summary>
        /// Throws FormatException when the text is not one complete serialized value.
        /// </summary>
        public object Deserialize(string text)
        {
            _data = Encoding.UTF8.GetBytes(text);
            _pos = 0;
            object value = Read();
            // The whole input must be one value: "i:1;i:2;" parses the first int and then throws
            // here.
            if (_pos != _data.Length) throw new FormatException("Unexpected data at " + _pos);
            return value;
        }

        private object Read()
        {
            if (_pos >= _data.Length) throw new FormatException("Unexpected end of data");
            char type = (char)_data[_pos];
            if (type == 'N')
            {
                Expect("N;");
                return null;
            }
            // Consumes the type letter and its colon; an unknown letter followed by a colon, such
            // as "x:1;", passes this step and reaches the throw after the switch.
            Expect(type + ":");
            switch (type)
            {
                case 'b':
                    // Any text other than exactly 1 reads as false.
                    return ReadTo(';') == "1";
                case 'i':
                    // Integer style allows a sign and surrounding white space; a value outside the
                    // int range makes int.Parse throw OverflowException rather than
                    // FormatException.
                    return int.Parse(ReadTo(';'), NumberStyles.Integer, CultureInfo.InvariantCulture);
                case 'd':
                    return double.Parse(ReadTo(';'), NumberStyles.Float, CultureInfo.InvariantCulture);
                case 's':
                    // NumberStyles.None takes digits only, so a signed length is rejected.
                    int length = int.Parse(ReadTo(':'), NumberStyles.None, CultureInfo.InvariantCulture);
                    Expect("\"");
                    // The length is in bytes: with s:9:"Größe"; the nine bytes swallow the closing
                    // quote and semicolon, and Expect then fails on what follows.
                    if (_pos + length > _data.Length) throw new FormatException("String past the end of data");
                    string s = Encoding.UTF8.GetString(_data, _pos, length);
                    _pos += length;
                    Expect("\";");
                    return s;
                case 'a':
                    int count = int.Parse(ReadTo(':'), NumberStyles.None, CultureInfo.InvariantCulture);
                    Expect("{");
                    Hashtable hash = new Hashtable();
                    for (int i = 0; i < count; i++)
                    {
                        object key = Read();
                        // Keys are limited to int or string; a repeated key overwrites the earlier
                        // value, so the table can end up with fewer entries than count.
                        if (!(key is int || key is string)) throw new FormatException("Array key must be an int or a string");
                        hash[key] = Read();
                    }
                    Expect("}");
                    return hash;
            }
            throw new FormatException("Unknown type '" + type + "' at " + _pos);
        }

        private void Expect(string text)
        {
            foreach (char c in text)
            {
                // Compares raw bytes with chars, so the expected text must be ASCII.
                if (_pos >= _data.Length || _data[_pos] != c) throw new FormatException("Expected '" + text + "' at " + _pos);
                _pos++;
            }
        }

        private string ReadTo(char end)
        {
            int start = _pos;
            while (_pos < _data.Length && _data[_pos] != end) _pos++;
            if (_pos >= _data.Length) throw new FormatException("Missing '" + end + "'");
            // The post-increment computes the length before stepping over the terminator: after
            // "i:" in "i:42;" it returns "42" and leaves _pos past the semicolon.
            return Encoding.ASCII.GetString(_data, start, _pos++ - start);
        }
    }
}
