/*
 * Declares a contract for event managers that are set up and then updated through string messages.
 */
using System;

namespace CyviTec
{
    public interface IEventSystem
    {
        void InitializeManager(String inputMsg);
        void UpdateEventManager(String inputMsg);
    }
}
