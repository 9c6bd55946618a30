/*
 * Creates the friend-list provider on first request and caches it, so every later call returns the
 * same instance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    public static class FriendListData
    {
        private static FriendListProvider _currentFriendListProvider = null;
        public static FriendListProvider GetFriendListProvider()
        {
            if (null != _currentFriendListProvider)
                return _currentFriendListProvider;

    		// Only the Facebook case builds a provider. The guild and default cases leave the
    		// field null, which is logged below and then returned.
    		switch (FriendListType.GUILD_FRIEND_TYPE) 
            {
    		default:
    			Debug.LogError (" Err> Unknown Friend List Type...");
    			break;
    		case FriendListType.FACEBOOK_FRIEND_TYPE:
    			_currentFriendListProvider = new FacebookFriendListProvider ();
    			break;
    		case FriendListType.GUILD_FRIEND_TYPE:			
    			break;
    		}
    		if (null == _currentFriendListProvider) 
    		{
    			Debug.LogError (" Err> Friend List Provider is null...");
    		}

            return _currentFriendListProvider;
        }
    }
}
