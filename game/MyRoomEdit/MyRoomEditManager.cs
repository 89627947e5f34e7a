/*
 * The my room being visited: whose room it is (owner, 0: nobody's in particular), its base info
 * and layout. SetRoomInfo checks that the room of a character may be entered, reads its info and
 * then runs the entering action (the map change); IsMyRoom tells whether a field is a my room
 * field (the constant table's MYROOM_FIELD_NO).
 */
using System;
using System.Collections;

namespace MyRoomEdit
{
    public class MyRoomEditManager
    {
        static MyRoomEditManager s_Instance;

        public static MyRoomEditManager GetInstance()
        {
            if (s_Instance == null)
            {
                s_Instance = new MyRoomEditManager();
            }
            return s_Instance;
        }

        public int owner { get; private set; }
        public bool isEdit { get; private set; }
        public MyRoomBaseInfo baseInfo { get; private set; }
        public MyRoomLayoutInfo[] layoutInfos { get; private set; } = new MyRoomLayoutInfo[0];

        public bool IsMyRoom(int fieldNo)
        {
            ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find("MYROOM_FIELD_NO");
            if (element == null || element.value == null)
            {
                return false;
            }
            return Array.IndexOf(element.value, fieldNo.ToString()) >= 0;
        }

        /// <summary>Enters the room of characterNo (isEdit: to arrange it) when the server allows it.</summary>
        public IEnumerator SetRoomInfo(Action enter, int characterNo, bool isEdit = false)
        {
            ServerApiResult result = ServerApiResult.Success;
            yield return CommonApi.CheckMyRoomEnter(res => result = res, characterNo);
            if (result != ServerApiResult.Success)
            {
                yield break;
            }
            owner = characterNo;
            this.isEdit = isEdit;
            yield return CommonApi.GetMyRoomBaseInfo((res, info) =>
            {
                if (res == ServerApiResult.Success)
                {
                    baseInfo = info;
                }
            }, characterNo);
            yield return CommonApi.GetMyRoomLayoutInfos((res, infos) =>
            {
                if (res == ServerApiResult.Success && infos != null)
                {
                    layoutInfos = infos;
                }
            }, characterNo);
            if (enter != null)
            {
                enter();
            }
        }

        /// <summary>The room was left (or its owner went away).</summary>
        public void Clear()
        {
            owner = 0;
            isEdit = false;
            baseInfo = null;
            layoutInfos = new MyRoomLayoutInfo[0];
        }
    }
}
