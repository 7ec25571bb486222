/*
 * Keeps a queue of strings in a static field, so messages stay in order across scene loads and can
 * be read first in, first out from anywhere. Dequeue and Peek throw on an empty queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrossSceneManager : MonoBehaviour {

    public static Queue<string> messageList = new Queue<string>();

    private string currentMessage; 

    public static void AddMessage(string message) {
        messageList.Enqueue(message);
    }

    public static string RemoveMessage() {
        return messageList.Dequeue();
    }

    public static string PeekMessage() {
       return messageList.Peek();
    }

    void Update() {
        
    }
}
