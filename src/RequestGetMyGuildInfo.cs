/*
 * Requests GET_MY_GUILD_INFO from the game server during loading and stores the returned guild
 * info in StorageUser.
 */
using UnityEngine;

namespace Creatures
{
	public class RequestGetMyGuildInfo : RequestGameInfo
	{
		public RequestGetMyGuildInfo (RequestGameInfoProcessor requestProcessor) : base (creatures.C2S_Command.GET_MY_GUILD_INFO, RequestGameInfo.REQUEST_TARGET.GAME, requestProcessor)
		{
		}
		
		
		public override void CallbackFunc (creatures.Response msg)
		{
			// 길드 정보 저장
			GSingleton<StorageUser>.instance.SetGuildData(msg.my_guild_info);
		}
		
	}
}
