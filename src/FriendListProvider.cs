/*
 * Base for friend-list sources: link-state check, login with a refresh callback, shared id list
 * and a page size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
    public abstract class FriendListProvider
    {
        protected readonly int DEFAULT_FRIENDS_PAGE_SIZE = 25; 

        protected List<ulong> _friendIdList = new List<ulong>();
        
        public abstract bool IsLinkedState();
        public abstract void LoginForFriendList(VoidCallback updateFuncForFriendList);
    }
}
