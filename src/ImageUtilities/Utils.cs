using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

namespace ImageUtilities
{
    /// <summary>
    /// Reads and writes objects as PHP-serialized Hashtables, one entry per public property.
    /// </summary>
    public static class Utils
    {
        public static Hashtable ReadFile(string path)
        {
            return (Hashtable)new PHPserializer().Deserialize(File.ReadAllText(path, Encoding.UTF8));
        }

        public static void SavePhpSerialized(this Hashtable hash, string path)
        {
            File.WriteAllText(path, new PHPserializer().Serialize(hash), new UTF8Encoding(false));
        }

        public static Hashtable ObjectToHashtable(this object obj)
        {
            Hashtable hash = new Hashtable();
            foreach (PropertyInfo prop in obj.GetType().GetProperties())
            {
                if (prop.CanRead && prop.GetIndexParameters().Length == 0) hash[prop.Name] = prop.GetValue(obj, null);
            }
            return hash;
        }

        /// <summary>
        /// Sets each writable property of obj that has an entry of its name, and returns obj.
        /// </summary>
        public static object HashtableToObject(this Hashtable hash, object obj)
        {
            foreach (PropertyInfo prop in obj.GetType().GetProperties())
            {
                if (prop.CanWrite && hash.ContainsKey(prop.Name))
                {
                    prop.SetValue(obj, Convert.ChangeType(hash[prop.Name], prop.PropertyType), null);
                }
            }
            return obj;
        }
    }
}
