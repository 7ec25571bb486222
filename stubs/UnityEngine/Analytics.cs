// Stand-in for Unity Analytics (UnityEngine.Analytics, Unity engine API), written for this project.
// Nothing is sent anywhere: each event is kept in Analytics.sentEvents.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Stand-in only: every event received, in order (Transaction is recorded as "Transaction").
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            lock (sentEvents) sentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return CustomEvent("Transaction", new Dictionary<string, object> {
                { "productId", productId }, { "amount", amount }, { "currency", currency },
                { "receiptPurchaseData", receiptPurchaseData }, { "signature", signature } });
        }
    }
}
