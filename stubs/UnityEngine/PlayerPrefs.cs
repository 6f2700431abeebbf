// Stand-in for Unity's PlayerPrefs, kept in memory.
using System.Collections.Generic;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool HasKey( string key ) {
            return values.ContainsKey( key );
        }

        public static string GetString( string key ) {
            string value;
            return values.TryGetValue( key, out value ) ? value : "";
        }

        public static void SetString( string key, string value ) {
            values[key] = value;
        }
    }
}
