using System;
using System.Collections.Generic;
using System.IO;
using Creatures;
using UnityEngine;

/// <summary>
/// Duel replays: a finished duel is kept as its snapshot (both teams and every command) in
/// replay_&lt;duelId&gt;.rep under the save folder; a kept or downloaded snapshot becomes the
/// current replay that the replay dungeon plays.
/// </summary>
public class ReplayHandler
{
	ReplayData _currentReplay = new ReplayData();
	public ReplayData currentReplay { get { return _currentReplay; } }

	static string GetReplayPath(long duelId)
	{
		return Path.Combine(Application.persistentDataPath, "replay_" + duelId + ".rep");
	}

	public bool IsExistReplayFile(long duelId, out DateTime lastModifiedDateTime)
	{
		string path = GetReplayPath(duelId);
		lastModifiedDateTime = File.Exists(path) ? File.GetLastWriteTime(path) : DateTime.MinValue;
		return File.Exists(path);
	}

	public byte[] GetReplayData(long duelId)
	{
		return File.ReadAllBytes(GetReplayPath(duelId));
	}

	public void LoadReplay(long duelId)
	{
		LoadReplay(GetReplayData(duelId));
	}

	public void LoadReplay(byte[] replayData)
	{
		InitReplayData(creatures.Response.DuelSnapshot.Deserialize(replayData));
	}

	/// <summary>
	/// The snapshot becomes the current replay; the viewing player is on the blue side unless
	/// the red dueler is the player.
	/// </summary>
	public void InitReplayData(creatures.Response.DuelSnapshot snapshot)
	{
		_currentReplay = new ReplayData();
		_currentReplay._snapshot = snapshot;
		if (null != snapshot.blue_dueler)
		{
			_currentReplay._blueCreatures.AddRange(snapshot.blue_dueler.creature_list);
		}
		if (null != snapshot.red_dueler)
		{
			_currentReplay._redCreatures.AddRange(snapshot.red_dueler.creature_list);
			_currentReplay._isBlueTeam = snapshot.red_dueler.user_id != GSingleton<StorageUser>.instance.userId;
		}
	}

	/// <summary>
	/// Keeps the finished duel: the current snapshot with the duel's commands.
	/// </summary>
	public void SaveReplay(long duelId, List<creatures.Command> commands, ResultState resultState)
	{
		creatures.Response.DuelSnapshot snapshot = null != _currentReplay._snapshot ? _currentReplay._snapshot : new creatures.Response.DuelSnapshot();
		if (!ReferenceEquals(snapshot.commands, commands))
		{
			snapshot.commands.Clear();
			snapshot.commands.AddRange(commands);
		}
		File.WriteAllBytes(GetReplayPath(duelId), creatures.Response.DuelSnapshot.SerializeToBytes(snapshot));
	}
}
