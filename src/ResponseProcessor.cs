using System;
using System.Collections.Generic;

/// <summary>
/// Hands each message that a server connection receives to the handlers registered for its module
/// id and message type. Several handlers may wait for the same message; each is called in the
/// order it was added. A message nobody waits for is logged and dropped.
/// </summary>
public class ResponseProcessor
{
	private Dictionary<int, Action<MessageRegistry.Message>> handlers = new Dictionary<int, Action<MessageRegistry.Message>>();

	/// <summary>
	/// The key of a module's message, laid out as MessageRegistry lays out its ids.
	/// </summary>
	private static int Key<T>(int moduleId, T messageType)
	{
		return (moduleId << 16) + Convert.ToInt32(messageType);
	}

	public void AddHandler<T>(int moduleId, T messageType, Action<MessageRegistry.Message> handler)
	{
		int key = Key(moduleId, messageType);
		Action<MessageRegistry.Message> current;
		handlers.TryGetValue(key, out current);
		handlers[key] = current + handler;
	}

	public void RemoveHandler<T>(int moduleId, T messageType, Action<MessageRegistry.Message> handler)
	{
		int key = Key(moduleId, messageType);
		Action<MessageRegistry.Message> current;
		if (handlers.TryGetValue(key, out current))
		{
			current -= handler;
			if (current == null)
			{
				handlers.Remove(key);
			}
			else
			{
				handlers[key] = current;
			}
		}
	}

	public void HandleMessage(MessageRegistry.Message m)
	{
		Action<MessageRegistry.Message> handler;
		if (m.body != null && handlers.TryGetValue((m.moduleId << 16) + m.messageType, out handler))
		{
			handler(m);
		}
		else
		{
			Log.Warning("{0}: no handler for module {1} message {2}: {3}", GetType().Name, m.moduleId, m.messageType, m.body);
		}
	}
}
