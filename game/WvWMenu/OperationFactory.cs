/*
 * The operations of the WvW menu (WvWMenu.UIClient makes them through IOperationFactory).
 * Force points and fields come from the server (CommonApi.WvWGetforceInfo / WvWGetFieldInfo).
 * The simple commands are the WvW fixed chats: a command is a text named "WvWFixedChat<key>"
 * (team, ChatType.WVWFIXED) or "WvWAreaFixedChat<key>" (area, ChatType.WVWFIXED_AREA) in the
 * string table, and remarking it sends its key in that chat; the server hands the line back as
 * "wvw_fixed_chat" / "wvw_fixed_chat_area" (NetManager.SystemNotifyChat.cs). The rescue command is the fixed chat
 * numbered by the WVW_RESCUE_COMMAND_NO constant, sent with the field number. No server call
 * keeps a recent log, so that list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace WvWMenu
{
	public class OperationFactory : IOperationFactory
	{
		private SimpleCommandListAcquisition[] m_command_lists;

		public IForceInfoAcquisition CreateForceInfoAcquisition() { return new ForceInfoAcquisition(); }

		public IRacentLogListAcquisition CreateRacentLogListAcquisition() { return new RacentLogListAcquisition(); }

		public ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions()
		{
			return GetCommandLists();
		}

		public IFieldInfoAcquisition CreateFieldInfoAcquisition() { return new FieldInfoAcquisition(); }

		public ISimpleCommandManager CreateSimpleCommandManager() { return new SimpleCommandManager( GetCommandLists() ); }

		public IRescueCommandManager CreateRescueCommandManager() { return new RescueCommandManager(); }

		private SimpleCommandListAcquisition[] GetCommandLists()
		{
			if( m_command_lists == null )
			{
				m_command_lists = new SimpleCommandListAcquisition[]
				{
					new SimpleCommandListAcquisition( ChatType.WVWFIXED, "WvWFixedChat" ),
					new SimpleCommandListAcquisition( ChatType.WVWFIXED_AREA, "WvWAreaFixedChat" ),
				};
			}
			return m_command_lists;
		}

		internal static string RescueCommandNo()
		{
			return GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.WVW_RESCUE_COMMAND_NO )?.value[ 0 ] ?? "101";
		}
	}

	/// <summary>The daily and total points of the three forces (1 red, 2 blue, 3 green).</summary>
	public class ForceInfoAcquisition : IForceInfoAcquisition
	{
		private readonly int[] m_daily = new int[ 4 ];
		private readonly int[] m_total = new int[ 4 ];

		public int daily_red_point { get { return m_daily[ 1 ]; } }
		public int daily_blue_point { get { return m_daily[ 2 ]; } }
		public int daily_green_point { get { return m_daily[ 3 ]; } }
		public int total_red_point { get { return m_total[ 1 ]; } }
		public int total_blue_point { get { return m_total[ 2 ]; } }
		public int total_green_point { get { return m_total[ 3 ]; } }

		public Coroutine UpdateStart( Action dst )
		{
			return CommonApi.WvWGetforceInfo( infos =>
			{
				foreach( WvWForceInfo info in infos ?? new WvWForceInfo[ 0 ] )
				{
					if( info.force_no >= 1 && info.force_no <= 3 )
					{
						m_daily[ info.force_no ] = info.daily_point;
						m_total[ info.force_no ] = info.total_point;
					}
				}
				dst();
			});
		}
	}

	/// <summary>The fields the server reports for WvW, and the field the player is in.</summary>
	public class FieldInfoAcquisition : IFieldInfoAcquisition
	{
		private WvWFieldInfo[] m_fields = new WvWFieldInfo[ 0 ];

		public int login_field_no { get { return NetManager.inst.channelFieldNo; } }

		public FieldInfo GetFieldInfo( int field_no )
		{
			return Array.Exists( m_fields, field => field.field_no == field_no ) ? new FieldInfo() : null;
		}

		public Coroutine UpdateStart( Action dst )
		{
			return CommonApi.WvWGetFieldInfo( ( fields, objects ) =>
			{
				m_fields = fields ?? new WvWFieldInfo[ 0 ];
				dst();
			});
		}
	}

	/// <summary>No server call keeps a WvW log: the list stays empty.</summary>
	public class RacentLogListAcquisition : IRacentLogListAcquisition
	{
		public RacentLogBar.BarMetaData[] logs { get; private set; } = new RacentLogBar.BarMetaData[ 0 ];

		public Coroutine UpdateStart( Action dst )
		{
			return CommonUtilBase.StartCoroutine( Finish( dst ) );
		}

		private static IEnumerator Finish( Action dst )
		{
			yield return null;
			dst();
		}
	}

	/// <summary>The fixed chats of one chat: each text of the string table named prefix + key, but the rescue command.</summary>
	public class SimpleCommandListAcquisition : ISimpleCommandListAcquisition
	{
		private readonly ChatType m_chat_type;
		private readonly string m_prefix;

		public string name { get { return string.Empty; } }
		public int chat_type { get { return ( int )m_chat_type; } }
		public string dialog_message { get { return string.Empty; } }
		public SimpleCommandBar.BarMetaData[] commands { get; private set; } = new SimpleCommandBar.BarMetaData[ 0 ];
		public string[] keys { get; private set; } = new string[ 0 ];

		public SimpleCommandListAcquisition( ChatType chat_type, string prefix )
		{
			m_chat_type = chat_type;
			m_prefix = prefix;
		}

		public void Initialize()
		{
			string rescue_no = OperationFactory.RescueCommandNo();
			List<string> found = new List<string>();
			foreach( System.Reflection.FieldInfo field in typeof( StringTable.TableData ).GetFields( BindingFlags.Public | BindingFlags.Static ) )
			{
				if( field.FieldType == typeof( StringTable.TableData ) && field.Name.StartsWith( m_prefix ) && field.Name.Length > m_prefix.Length )
				{
					string key = field.Name.Substring( m_prefix.Length );
					if( m_chat_type != ChatType.WVWFIXED || key != rescue_no )
					{
						found.Add( key );
					}
				}
			}
			keys = found.ToArray();
			commands = new SimpleCommandBar.BarMetaData[ keys.Length ];
			for( int i = 0; i < commands.Length; i++ )
			{
				commands[ i ] = new SimpleCommandBar.BarMetaData();
			}
		}
	}

	/// <summary>Remarks the picked fixed chat: its key in the chat of its list.</summary>
	public class SimpleCommandManager : ISimpleCommandManager
	{
		private readonly SimpleCommandListAcquisition[] m_lists;
		private int m_command_index;
		private int m_chat_type;

		public SimpleCommandManager( SimpleCommandListAcquisition[] lists ) { m_lists = lists; }

		public int command_index { set { m_command_index = value; } }
		public int chat_type { set { m_chat_type = value; } }

		public void Remark()
		{
			SimpleCommandListAcquisition list = Array.Find( m_lists, l => l.chat_type == m_chat_type );
			if( list == null || m_command_index < 0 || m_command_index >= list.keys.Length )
			{
				return;
			}
			CommonApi.ChatSay( ( ChatType )m_chat_type, list.keys[ m_command_index ] );
		}
	}

	/// <summary>Calls for rescue at a field: the rescue fixed chat with the field number.</summary>
	public class RescueCommandManager : IRescueCommandManager
	{
		private int m_field_no;

		public int field_no { set { m_field_no = value; } }

		public void Remark()
		{
			CommonApi.ChatSay( ChatType.WVWFIXED, OperationFactory.RescueCommandNo() + " " + m_field_no );
		}
	}
}
