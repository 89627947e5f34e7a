/*
 * The harvest of the guild mine: besides its items, a dig gives the guild's materials (stone and
 * wood), which are taken into the guild's store as far as it keeps them; what it cannot keep is
 * lost. The success and failure lists say how much of each went which way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomMining
{
    public class MiningManager : GuildRoomField.HarvestManager, IMiningManager
    {
        HarvestInfo[] m_materials = new HarvestInfo[0];

        public MiningManager(GuildRoomField.IStatusManager status_manager) : base(status_manager)
        {
        }

        public HarvestInfo[] success_guild_room_materials { get; private set; } = new HarvestInfo[0];
        public HarvestInfo[] failure_guild_room_materials { get; private set; } = new HarvestInfo[0];

        /// <summary>The materials the dig gives, not taken yet.</summary>
        public HarvestInfo[] materials { get { return m_materials; } }

        protected override void OnHarvest(GuildRoomFarmHarvestResponsePacket packet)
        {
            m_materials = packet.materials ?? new HarvestInfo[0];
        }

        public Coroutine AcceptGuildRoomMaterial(Action dst)
        {
            return CommonUtilBase.StartCoroutine(AcceptTask(dst));
        }

        IEnumerator AcceptTask(Action dst)
        {
            GuildRoomMaterialInfo[] before = new GuildRoomMaterialInfo[0];
            GuildRoomMaterialInfo[] after = new GuildRoomMaterialInfo[0];
            yield return CommonApi.GuildRoomMaterialInfoGet(infos => before = infos);
            yield return CommonApi.GuildRoomFarmPlantHarvestGain(result => { }, m_status_manager.facility_id, m_status_manager.kind, frame_index, -1, true, false);
            yield return CommonApi.GuildRoomMaterialInfoGet(infos => after = infos);
            var success = new List<HarvestInfo>();
            var failure = new List<HarvestInfo>();
            foreach (HarvestInfo material in m_materials)
            {
                int got = Math.Min(material.amount, Count(after, material.item_id) - Count(before, material.item_id));
                if (got > 0) success.Add(new HarvestInfo { item_id = material.item_id, amount = got });
                if (got < material.amount) failure.Add(new HarvestInfo { item_id = material.item_id, amount = material.amount - got });
            }
            success_guild_room_materials = success.ToArray();
            failure_guild_room_materials = failure.ToArray();
            m_materials = new HarvestInfo[0];
            dst();
        }

        static int Count(GuildRoomMaterialInfo[] infos, int item_id)
        {
            GuildRoomMaterialInfo info = Array.Find(infos, i => i.item_id == item_id);
            return info != null ? info.item_count : 0;
        }
    }
}
