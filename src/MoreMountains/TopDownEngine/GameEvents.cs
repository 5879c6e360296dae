/*
 * Defines the engine-wide game-state event, sent through MMEventManager, and the serializable
 * player settings that GameManager saves and loads.
 */
using System;
using MoreMountains.Tools;

namespace MoreMountains.TopDownEngine
{
	/// <summary>
	/// Events that can be sent to manage the game state
	/// Pause, Start, etc
	/// </summary>
	public enum TopDownEngineEventTypes { Pause, UnPause, Quit, Restart, LevelStart, LevelEnd, PlayerDeath, RespawnStarted }

	public struct TopDownEngineEvent
	{
		public TopDownEngineEventTypes EventType;
		public Character OriginCharacter;

		public TopDownEngineEvent(TopDownEngineEventTypes eventType, Character originCharacter)
		{
			EventType = eventType;
			OriginCharacter = originCharacter;
		}

		/// <summary>
		/// Trigger fills this one shared static instance and sends it, so no new event value is
		/// built on each call.
		/// </summary>
		static TopDownEngineEvent e;
		public static void Trigger(TopDownEngineEventTypes eventType, Character originCharacter = null)
		{
			e.EventType = eventType;
			e.OriginCharacter = originCharacter;
			MMEventManager.TriggerEvent(e);
		}
	}

	[Serializable]
	public class GameSettings
	{
		public bool AimAssist = true;
		public bool Bloom = true;
	}
}
