/*
 * Keeps friends' player numbers in a list. AddFriend skips numbers already present, SetFriendList
 * replaces the whole list (taking each FriendInfo's inCharaNo), and IsFriend and DeleteFriend
 * search it linearly.
 */
using System;
using System.Collections.Generic;

public class FriendDatas
{
    /// <summary>
    /// フレンドリスト
    /// </summary>
    private List<int> _friendNoList = new List<int>();
    private List<int> friendNoList { get { return _friendNoList; } }

    public void AddFriend(int playerNo)
    {
        if (IsFriend(playerNo))
        {
            return;
        }
        friendNoList.Add(playerNo);
    }

    public void DeleteFriend(int playerNo)
    {
        friendNoList.Remove(playerNo);
    }

    public void SetFriendList(FriendInfo[] friendInfos)
    {
        SetFriendList(Array.ConvertAll(friendInfos, info => info.inCharaNo));
    }

    public void SetFriendList(IEnumerable<int> friendNos)
    {
        friendNoList.Clear();
        // Unlike AddFriend, there is no duplicate check here, so repeated numbers in friendNos
        // stay in the list.
        friendNoList.AddRange(friendNos);
    }

    public void ClearFriendList()
    {
        friendNoList.Clear();
    }

    public bool IsFriend(int playerNo)
    {
        return friendNoList.Contains(playerNo);
    }
}
