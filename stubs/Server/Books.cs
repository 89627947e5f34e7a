// Stand-in for the game's server: a character's collect book. The book's entries are the rows of the client's
// collect book table; an entry is registered once the character has held its item in the bag (it stays registered
// when the item is gone). The book's owner sets who may see it (all, friends, no one); another character sees a
// book only as its setting allows.
// The mob book names the monsters a character has defeated, in number order, a page at a time.
using System.Collections.Generic;
using System.Linq;

partial class GameState
{
    public class CollectBook
    {
        public HashSet<int> registered = new HashSet<int>();
        public CollectBookPermissionGetResponse.AccessPermission permission = CollectBookPermissionGetResponse.AccessPermission.OPEN;
        public SortedSet<int> defeatedMobs = new SortedSet<int>();
    }

    readonly Dictionary<int, CollectBook> collectBooks = new Dictionary<int, CollectBook>();

    /// <summary>The book of c, with what its bag now holds registered.</summary>
    CollectBook BookOf(Character c)
    {
        var book = StateOf(collectBooks, c);
        var entries = new HashSet<int>(Table<CollectBookItemData>().elements.Select(e => e.item_no));
        foreach (var item in c.bag)
            if (entries.Contains(item.itemNo)) book.registered.Add(item.itemNo);
        return book;
    }

    bool MaySeeBook(Character viewer, Character owner)
    {
        switch (BookOf(owner).permission)
        {
            case CollectBookPermissionGetResponse.AccessPermission.OPEN: return true;
            case CollectBookPermissionGetResponse.AccessPermission.FRIEND_ONLY: return viewer == owner || owner.friendNos.Contains(viewer.no);
            default: return viewer == owner;
        }
    }

    void On(Session session, CollectBookDisplayListRequest request, List<ResponsePacket> answers)
    {
        var owner = FindCharacter(request.target_character_id);
        var infos = owner == null || session.character == null || !MaySeeBook(session.character, owner) ? new int[0]
            : BookOf(owner).registered.OrderBy(no => no).Skip(request.list_start).Take(request.limit).ToArray();
        answers.Add(new CollectBookDisplayListResponse { infoS = infos.Select(no => new CollectBookDisplayListResponse.CollectBookItemInfo { item_no = no }).ToArray() });
    }

    void On(Session session, CollectBookPermissionGetRequest request, List<ResponsePacket> answers)
    {
        var owner = FindCharacter(request.target_character_id);
        var response = new CollectBookPermissionGetResponse { result = owner == null ? ServerApiResult.FAILED : ServerApiResult.SUCCESS };
        if (owner != null) response.info = BookOf(owner).permission;
        answers.Add(response);
    }

    void On(Session session, CollectBookPermissionSetRequest request, List<ResponsePacket> answers)
    {
        if (session.character != null) BookOf(session.character).permission = request.permission;
        answers.Add(new CollectBookPermissionSetResponse { result = session.character == null ? ServerApiResult.FAILED : ServerApiResult.SUCCESS });
    }

    /// <summary>c has defeated a monster: its mob book names it.</summary>
    void Defeated(Character c, int monsterNo)
    {
        BookOf(c).defeatedMobs.Add(monsterNo);
        QuestDefeated(c, monsterNo);
    }

    void On(Session session, MobBookListGetRequest request, List<ResponsePacket> answers)
    {
        var mobs = session.character == null ? new int[0] : BookOf(session.character).defeatedMobs.ToArray();
        if (!request.ascending) System.Array.Reverse(mobs);
        var page = mobs.Skip(request.offset).Take(request.limit).ToArray();
        answers.Add(new MobBookListGetResponse
        {
            result = ServerApiResult.HTTP_SUCCEED_SERVER_STATUS_NORMAL,
            data = new MobBookListGetResponse.MobBookListData
            {
                mobInfoS = page.Select(no => new MobBookListGetResponse.MobInfo { monster_id = no }).ToArray(),
                offset = request.offset + page.Length,
                hasNext = request.offset + page.Length < mobs.Length,
            },
        });
    }
}
