// Stand-in for the Mixpanel Unity SDK's mixpanel.Value (an event's properties), written for this project.
// It holds the string properties the game sets; ToString() lists them for a log line.
using System.Collections.Generic;
using System.Linq;

namespace mixpanel
{
    public class Value
    {
        /// <summary>
        /// Values are strings only here. The SDK's Value also holds numbers, booleans and nested
        /// values.
        /// </summary>
        readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public string this[string key]
        {
            get { string v; return properties.TryGetValue(key, out v) ? v : null; }
            set { properties[key] = value; }
        }

        public override string ToString() { return "{" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}"; }
    }
}
