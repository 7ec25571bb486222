// Stand-in for the Mixpanel Unity SDK's Mixpanel class (Track, People.Set), written for this project.
// Nothing is sent anywhere: each call is kept, in order, for the host and tests to read.
using System.Collections.Generic;

namespace mixpanel
{
    public static class Mixpanel
    {
        public static readonly List<KeyValuePair<string, Value>> trackedEvents = new List<KeyValuePair<string, Value>>();

        public static void Track(string eventName, Value properties)
        {
            lock (trackedEvents) trackedEvents.Add(new KeyValuePair<string, Value>(eventName, properties));
        }

        public static class People
        {
            public static readonly List<Value> setProperties = new List<Value>();

            public static void Set(Value properties)
            {
                lock (setProperties) setProperties.Add(properties);
            }
        }
    }
}
