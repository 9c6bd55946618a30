using UnityEngine;
using Creatures;

/// <summary>
/// The game's frame rate: 30 frames a second, 20 with the low-end option on. RefreshGame
/// applies the option.
/// </summary>
public class FpsManager
{
	public int gameFPS = 30;

	public void RefreshGame()
	{
		gameFPS = StorageGameOption.instance.stateLowEnd == GameOptionState.ON ? 20 : 30;
	}
}
