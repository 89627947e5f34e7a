/*
 * Fetches the friend list from the server and keeps only friends who are not logged in, as row
 * data for the list window. The caller passes an action that runs once the new list is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FriendPushNotifications
{
    public class FriendManager : IFriendManager
    {
        private List<FriendBar.BarMetaData> m_friend_infos = new List<FriendBar.BarMetaData>();

        public FriendBar.BarMetaData[] friend_infos
        {
            get { return m_friend_infos.ToArray(); }
        }

        public Coroutine Update(Action dst)
        {
            // The connect counter is raised before the request and lowered in the response
            // handler.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.ListingFriend(
                (FriendInfo[] infos) =>
                {
                    ConnectCounter.GetInstance().MinusCount();
                    // The previous list is replaced, not merged.
                    m_friend_infos.Clear();

                    foreach (FriendInfo info in infos)
                    {
                        // Logged-in friends are skipped; index stays 0 until a row is selected.
                        if (info.inLogined)
                        {
                            continue;
                        }

                        FriendBar.BarMetaData meta_data = new FriendBar.BarMetaData()
                        {
                            name = info.inCharaName,
                            level = info.inLevel,
                            id = info.inCharaNo
                        };

                        m_friend_infos.Add(meta_data);
                    }

                    dst();
                },
                true
                );
        }
    }
}
