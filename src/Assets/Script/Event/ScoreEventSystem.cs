/*
 * IEventSystem for a score event; each method creates an empty JSONClass node and does nothing
 * with the message.
 */
using SimpleJSON;

namespace CyviTec
{
    public class ScoreEventSystem : IEventSystem
    {
        public void InitializeManager(string inputMsg)
        {
            JSONNode inputNode = new JSONClass();
        }

        public void UpdateEventManager(string inputMsg)
        {
            JSONNode inputNode = new JSONClass();
        }
    }
}
