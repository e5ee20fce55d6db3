using System;
using System.Collections.Generic;

using TaltaDor.Game;

/// <summary>
/// The handler of each kind of game event, for whoever receives the events (an entity, or the game
/// response processor for events of entities that don't exist yet).
/// </summary>
public class ServerEventProcessor
{
	private Dictionary<EventType, Action<Event>> handlers = new Dictionary<EventType, Action<Event>>();

	public void AddHandler(EventType type, Action<Event> handler)
	{
		handlers[type] = handler;
	}

	public bool HasHandler(EventType type)
	{
		return handlers.ContainsKey(type);
	}

	public Action<Event> GetHandler(EventType type)
	{
		return handlers[type];
	}
}
