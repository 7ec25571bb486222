/*
 * Keeps static first-in, first-out queues of byte payloads keyed by a string tag. add_message
 * appends to a tag's queue and creates the queue on first use. get_message removes and returns the
 * oldest payload, or null when the tag is unknown or its queue is empty. The string overload
 * encodes text with BinaryWriter, so readers decode it with BinaryReader.ReadString.
 */
using UnityEngine;
using System.Collections.Generic;


using System.IO;


public class GlobalSystemMessage
{

	// STRUCT DEFINITIONS

	public struct MessageCategory
	{
		/// <summary>
		/// Although this is a struct, messageList is a List reference, so Add and RemoveAt through
		/// the dictionary's copy change the shared queue.
		/// </summary>
		public string messageID;
		public List<MessageStructure> messageList;
	}

	public struct MessageStructure
	{
		public string messageID;
		public byte[] messageContent;
	}

	// STATIC DICTIONARIES 

	public static Dictionary<string, MessageCategory> messageDictionary = new Dictionary<string, MessageCategory>();

	// METHODS

	public static byte[] get_message(string messageTag)
	{
		if (messageDictionary.ContainsKey(messageTag))
		{
			if (messageDictionary[messageTag].messageList.Count > 0)
			{
				byte[] retBytes;
				// Index 0 is the oldest entry because add_message appends at the end.
				retBytes = messageDictionary[messageTag].messageList[0].messageContent;
				messageDictionary[messageTag].messageList.RemoveAt(0);
				return retBytes;
			}
			else
			{
				return null;
			}
		}
		else
		{
			return null;
		}
	}

	public static void add_message(string messageTag, byte[] messageContent)
	{
		if (messageDictionary.ContainsKey(messageTag))
		{
			MessageStructure addMessage;
			addMessage = new MessageStructure();
			addMessage.messageID = messageTag;
			addMessage.messageContent = messageContent;
			messageDictionary[messageTag].messageList.Add(addMessage);
		}
		else
		{
			MessageCategory newCategory;
			newCategory = new MessageCategory();
			newCategory.messageID = messageTag;
			newCategory.messageList = new List<MessageStructure>();
			MessageStructure addMessage;
			addMessage = new MessageStructure();
			addMessage.messageID = messageTag;
			addMessage.messageContent = messageContent;
			newCategory.messageList.Add(addMessage);
			messageDictionary[messageTag] = newCategory;
		}
	}

	public static void add_message(string messageTag, string messageContent)
	{
		if (messageDictionary.ContainsKey(messageTag))
		{
			MessageStructure addMessage;
			addMessage = new MessageStructure();
			addMessage.messageID = messageTag;
			using (MemoryStream outputStream = new MemoryStream ()) {
				using (BinaryWriter streamWriter = new BinaryWriter (outputStream)) {
					// Write(string) emits a length prefix followed by the UTF-8 bytes.
					streamWriter.Write(messageContent);
				}
				// ToArray runs after the writer's using block, so the writer has been flushed;
				// MemoryStream.ToArray still works after the stream is closed.
				addMessage.messageContent = outputStream.ToArray ();
			}
			messageDictionary[messageTag].messageList.Add(addMessage);
		}
		else
		{
			MessageCategory newCategory;
			newCategory = new MessageCategory();
			newCategory.messageID = messageTag;
			newCategory.messageList = new List<MessageStructure>();
			MessageStructure addMessage;
			addMessage = new MessageStructure();
			addMessage.messageID = messageTag;
			using (MemoryStream outputStream = new MemoryStream ()) {
				using (BinaryWriter streamWriter = new BinaryWriter (outputStream)) {
					streamWriter.Write(messageContent);
				}
				addMessage.messageContent = outputStream.ToArray ();
			}
			newCategory.messageList.Add(addMessage);
			messageDictionary[messageTag] = newCategory;
		}
	}
}
