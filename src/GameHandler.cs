using UnityEngine;

namespace Creatures
{
	/// <summary>
	/// Hub of the Dungeon scene: hands out the battle's handlers. Each handler is a component of
	/// the scene object named "GameHandler" (made on first use, and again for each new Dungeon
	/// scene), so their state lives as long as the scene. The HUD is the scene's DungeonUI view;
	/// the tutorial and the replay are singletons.
	/// </summary>
	public static class GameHandler
	{
		const string HandlerObjectName = "GameHandler";

		static GameObject _handlerObject;
		static DungeonUI _dungeonUI;

		static T GetHandler<T>() where T : Component
		{
			if (null == _handlerObject)
			{
				_handlerObject = GameObject.Find(HandlerObjectName);
				if (null == _handlerObject)
				{
					_handlerObject = new GameObject(HandlerObjectName);
				}
			}

			T handler = _handlerObject.GetComponent<T>();
			if (null == handler)
			{
				handler = _handlerObject.AddComponent<T>();
			}
			return handler;
		}

		public static GameRule rule { get { return GetHandler<GameRule>(); } }
		public static GameData data { get { return GetHandler<GameData>(); } }
		public static DirectionHandler direction { get { return GetHandler<DirectionHandler>(); } }
		public static CreatureHandler creature { get { return GetHandler<CreatureHandler>(); } }
		public static DamageHandler damage { get { return GetHandler<DamageHandler>(); } }
		public static DungeonHandler dungeon { get { return GetHandler<DungeonHandler>(); } }
		public static AIHandler aiHandler { get { return GetHandler<AIHandler>(); } }
		public static PreLoadHandler preLoad { get { return GetHandler<PreLoadHandler>(); } }
		public static CombatHandler combat { get { return GetHandler<CombatHandler>(); } }
		public static SkillHandler skill { get { return GetHandler<SkillHandler>(); } }
		public static SkillHandlerEffect skillEffect { get { return GetHandler<SkillHandlerEffect>(); } }
		public static SkillHandlerFunc skillFunc { get { return GetHandler<SkillHandlerFunc>(); } }

		public static TutorialHandler tutorial { get { return MonoSingleton<TutorialHandler>.instance; } }
		public static ReplayHandler replay { get { return GSingleton<ReplayHandler>.instance; } }

		public static DungeonUI dungeonUI
		{
			get
			{
				if (null == _dungeonUI)
				{
					_dungeonUI = Object.FindObjectOfType<DungeonUI>();
				}
				return _dungeonUI;
			}
		}
	}
}
