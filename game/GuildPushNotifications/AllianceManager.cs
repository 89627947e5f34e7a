/*
 * Loads the player's own guild and, when that guild belongs to an alliance, the allied guilds that
 * can be picked as notification targets. Update starts UpdateTask on the MonoBehaviour given to
 * the constructor. The task clears earlier results, then runs up to three server calls in order,
 * each awaited before the next, and calls the supplied callback when done. The own-guild id read
 * in the first call is needed by the third, and the alliance number from the second decides
 * whether the third runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildPushNotifications
{
    public class AllianceManager
    {
        /// <summary>
        /// Alliance number from the last update; 0 means none, and any value above 0 counts as a
        /// formed alliance.
        /// </summary>
        private int m_alliance_no = 0;
        private MonoBehaviour m_behaviour = null;
        private FriendPushNotifications.FriendBar.BarMetaData m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData();
        private List<GuildBar.BarMetaData> m_guild_infos = new List<GuildBar.BarMetaData>();

        public AllianceManager(MonoBehaviour behaviour)
        {
            m_behaviour = behaviour;
        }

        public FriendPushNotifications.FriendBar.BarMetaData my_guild_info { get { return m_my_guild_info; } }
        public bool is_fromed_alliance { get { return 0 < m_alliance_no; } }

        /// <summary>
        /// Returns a fresh array on each read, so callers cannot change the stored list through it.
        /// </summary>
        public GuildBar.BarMetaData[] guild_infos { get { return m_guild_infos.ToArray(); } }

        public Coroutine Update(Action dst)
        {
            return m_behaviour.StartCoroutine(UpdateTask(dst));
        }

        public IEnumerator UpdateTask(Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();
            // Reset first so an empty or missing reply leaves no data from an earlier run.
            m_alliance_no = 0;
            m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData();
            m_guild_infos.Clear();
            yield return CommonApi.GetGuildInfoStart(delegate(GuildInfo guild_info, GuildMemberInfo[] member_infos)
            {
                m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData()
                {
                    id = guild_info.guild_no,
                    name = guild_info.name,
                };

            }, 0, false);

            yield return CommonApi.SiegeGetAllianceInfo(delegate(AllianceData alliance)
            {
                m_alliance_no = alliance.alli_no;
            });

            if (0 < m_alliance_no)
            {
                yield return CommonApi.SiegeGetAllianceGuild(
                    delegate(AllianceData[] alliance_infos)
                    {
                        // The own guild is added first and marked as a forced selection.
                        m_guild_infos.Add(new GuildBar.BarMetaData()
                        {
                            id = m_my_guild_info.id,
                            name = m_my_guild_info.name,
							is_must_select = true,
                        });
                        foreach (var ai in alliance_infos)
                        {
                            // Skips the own guild when the server also lists it, so it appears
                            // only once.
                            if (ai.guild_no == m_my_guild_info.id)
                            {
                                continue;
                            }
                            m_guild_infos.Add(new GuildBar.BarMetaData()
                            {
                                id = ai.guild_no,
                                name = ai.guild_name,
								is_must_select = false,
                            });
                        }
                    },
                    m_alliance_no
                );
            }
            ConnectCounter.GetInstance().MinusCount();
            dst();
        }
    }
}
