/*
 * Handles the GET_MY_INFO reply. It first copies account flags into the request processor, which
 * later decides whether guild info is requested at all. For a non-empty account it then stores
 * profile and purchase data in StorageUser and connects the chat server.
 */
using System.Collections.Generic;

using UnityEngine;

using NorreNor;
using creatures;

namespace Creatures {
	public class RequestGetMyInfo : RequestGameInfo {

        public RequestGetMyInfo(RequestGameInfoProcessor requestProcessor) 
            : base( C2S_Command.GET_MY_INFO, REQUEST_TARGET.GAME, requestProcessor ) { }

        public override void CallbackFunc(Response msg) {

            // isJoinGuild becomes true only for a guild_id above zero. RequestGameInfo reads it to
            // skip GET_MY_GUILD_INFO for players without a guild.
            if (_requestGameInfoProcessor != null) {
                _requestGameInfoProcessor.isMyInfoEmpty = msg.my_info.empty;
                _requestGameInfoProcessor.isReconnectArena = msg.my_info.is_pvp;
                // An arena reconnect clears the arena handler's minimum-data flag.
                if (_requestGameInfoProcessor.isReconnectArena)
                    NetSingleton<ArenaNetHandler_Clone>.instance.isReceivedMinimumData = false;

                if (msg.my_info.guild_id > 0) _requestGameInfoProcessor.isJoinGuild = true;
                else _requestGameInfoProcessor.isJoinGuild = false;
            }

            // An empty account stores nothing and does not connect chat.
            if (msg.my_info.empty == false) {
                ChatData.LoadChatData();
                GSingleton<StorageUser>.instance.SetMyInfo(msg.my_info);
                GSingleton<StorageUser>.instance.first_purchase_event = msg.is_first_purchase_event;
                GSingleton<StorageUser>.instance.isFirstPurchaseEvent = msg.is_first_purchase_event;
                GSingleton<StorageUser>.instance.first_purchase_index.Clear();
                GSingleton<StorageUser>.instance.first_purchase_index.AddRange(msg.first_purchase_index);
                GSingleton<StorageUser>.instance.isFirst_gacha = msg.is_first_gacha;
                GSingleton<StorageUser>.instance.isFirst_itemGacha = msg.is_first_item_gacha;
                GSingleton<StorageUser>.instance.purchase_bonus_percent = msg.purchase_bonus_percent;
                GSingleton<StorageUser>.instance.purchase_bonus_end_date = msg.purchase_bonus_end_date;
                // Stores the local clock at the moment of receipt next to the server's end date.
                GSingleton<StorageUser>.instance.purchase_bonus_end_data_time = System.DateTime.Now;
                GSingleton<StorageUser>.instance.isPurchased_grown_up_package = msg.has_purchased_grown_up_package;
                GSingleton<StorageUser>.instance.isPurchased_adventure_package = msg.has_purchased_adventure_package;

                if (!SceneLoader._isFirstGeyMyInfo) {
                    SceneLoader._isFirstGeyMyInfo = true;
                }

                // Passes a null login callback, so the chat handler's OnLoginServer later receives
                // null.
                NetSingleton<ChatNetHandler_Clone>.instance.ConnectServer(null);
            }
        }
    }
}
