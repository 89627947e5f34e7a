/*
 * Keeps the client's chat log and decides which lines are shown. Each chat type maps through a
 * fixed table to a colour, a display bit and a system flag. ChatDatas files every new ChatElement
 * into a system list or a player list, each with its own cap, and mirrors it in a master list kept
 * in arrival order; on overflow it evicts the oldest line of the same kind. The display bit mask
 * sets each element's isDisp flag, and the flags are recomputed for the whole log whenever the
 * mask changes. UnityEvents report additions, evictions, mask changes and the chosen speaking type
 * to listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ChatTypeInfo
{
	public readonly ChatType			type;
	public readonly Color			color;
    /// <summary>
    /// One bit per display category, tested against ChatDatas.displayBitMask; WVWTEAMAll, WVWFIXED
    /// and WVWFIXED_AREA share 1 &lt;&lt; 8, so they are always shown or hidden together.
    /// </summary>
    public readonly int              maslBit;
    /// <summary>
    /// Picks which capped list ChatDatas puts the line in: system lines are capped at SystemLogMax,
    /// the rest at ChatLogMax.
    /// </summary>
    public readonly bool             isSystem;

    /// <summary>
    /// Private, so the only instances are those in kChatTypeInfos; NGUITools.ParseColor reads six
    /// hex digits from offset 0, so "FFA500" gives opaque orange.
    /// </summary>
    ChatTypeInfo(ChatType type, string html_color, int mask_bit, bool isSystem)
	{
		this.type = type;
		this.color = NGUITools.ParseColor(html_color, 0);	
		this.maslBit = mask_bit;
        this.isSystem = isSystem;
	}


    static readonly string kYellow = "FFFF00";
    static readonly string kWhite = "FFFFFF";
    static readonly string kOrange = "FFA500";
    static readonly string kRed = "FF94C1";
    static readonly string kGreen = "00FF00";
    static readonly string kBlue = "4CCCFF";
    static readonly string kPurple = "9ACD32";


    /// <summary>
    /// Lookup returns the first entry whose type matches, so each type should appear once; a type
    /// not listed here, such as ChatType.ALL, has no info.
    /// </summary>
    static readonly ChatTypeInfo[] kChatTypeInfos  = new ChatTypeInfo[]
	{
		new ChatTypeInfo(ChatType.SYSTEM,kYellow,(1 << 0),true),
		new ChatTypeInfo(ChatType.SAY,kWhite,(1 << 1),false),
		new ChatTypeInfo(ChatType.SHOUT,kOrange,(1 << 2),false),
		new ChatTypeInfo(ChatType.PARTY,kGreen,(1 << 3),false),

        new ChatTypeInfo(ChatType.WHIS,kRed,(1 << 4),false),
		new ChatTypeInfo(ChatType.GAME_MASTER,kYellow,(1 << 5),true),
		new ChatTypeInfo(ChatType.GUILD,kBlue,(1 << 6),false),
        new ChatTypeInfo(ChatType.ALLIANCE,kPurple,(1 << 7),false),
		new ChatTypeInfo(ChatType.WVWTEAMAll,kRed,(1 << 8),true),
        new ChatTypeInfo(ChatType.WVWFIXED,kRed,(1 << 8),true),
        new ChatTypeInfo(ChatType.WVWFIXED_AREA,kWhite,(1 << 8),true),
		new ChatTypeInfo(ChatType.ANNOUNCE,kYellow,(1 << 9),true),
	};
	
	public static ChatTypeInfo GetChatTypeInfo(ChatType chat_type)
	{
        int index = Array.FindIndex(ChatTypeInfo.kChatTypeInfos, (ChatTypeInfo info) => { return info.type == chat_type; });
		
        if (index >= 0) return ChatTypeInfo.kChatTypeInfos[index];
		
		// Callers treat null as an unsupported type: AddTextMessage drops the message and the mask
		// methods leave the mask untouched.
		return null;
	}
	
}

public class ChatElement
{
    public ChatTypeInfo     chat_type;
	public string	  		name;
	public string   		message;
	public int				character_id;		// 発言者のキャラクターID
	public int				target_char_id;		// 対象キャラクターID
    /// <summary>
    /// Written by ChatDatas from the display mask when the element is added, and again whenever the
    /// mask changes.
    /// </summary>
    public bool             isDisp  { get; set; }

	public ChatElement(ChatTypeInfo chat_type, string name, string message,int character_id,int target_char_id)
	{
		this.chat_type = chat_type;
        this.name = name;
        this.message = message;
        this.character_id = character_id;
		this.target_char_id = target_char_id;
	}
	
	public bool is_gm
	{
		get
		{
			return (this.chat_type.type == ChatType.GAME_MASTER);
		}
	}
}

public class LogTextElement
{
    public ChatTypeInfo chatTypeInfo { get; private set; } // チャット種別
    public string name { get; private set; } // 名前
    public string message { get; private set; } // メッセージ内容
    public int fromCharaId { get; private set; }    // 発言者のID
    public int toCharaId { get; private set; }  // ターゲットのID

    public LogTextElement(ChatTypeInfo chatTypeInfo,string name,string message,int fromCharaId = 0, int toCharaId = 0)
    {
        this.chatTypeInfo = chatTypeInfo;
        this.name = name;
        this.message = message;
        this.fromCharaId = fromCharaId;
        this.toCharaId = toCharaId;
    }

    public bool isGM
    {
        get
        {
            return (this.chatTypeInfo.type == ChatType.GAME_MASTER);
        }
    }
}

public class ChatDatas 
{
	/// <summary>
	/// Sets bits 0 to 15, which covers every maslBit in the table (the highest is 1 &lt;&lt; 9), so
	/// every known type is shown.
	/// </summary>
	public const int	AllDispMask = 65535;
    public const int    ChatLogMax = 100;
    public const int    SystemLogMax = 50;

    public class RemarkTypeChangeEvent      : UnityEvent<ChatType>{}
    public class DispTypeChangeEvent        : UnityEvent<ChatType,bool>{}
    public class DispTypeSetEvent           : UnityEvent<int> { }
    public class ChatAddEvent               : UnityEvent<ChatElement>{}
    public class DispLogChangeEvent         : UnityEvent<ChatElement[]> { }

    RemarkTypeChangeEvent   _onChatRemarkTypeChanged    = new RemarkTypeChangeEvent ();
    DispTypeChangeEvent     _onChatDispTypeChanged      = new DispTypeChangeEvent();
    DispTypeSetEvent        _onChatDispTypeSet          = new DispTypeSetEvent();
    ChatAddEvent            _onLogAdded                 = new ChatAddEvent();
    ChatAddEvent            _onLogRemoved               = new ChatAddEvent();
    DispLogChangeEvent      _onDispLogChanged           = new DispLogChangeEvent();

    public RemarkTypeChangeEvent    onChatRemarkTypeChanged { get { return _onChatRemarkTypeChanged; } }
    public DispTypeChangeEvent      onChatDispTypeChanged   { get { return _onChatDispTypeChanged ; } }
    public DispTypeSetEvent         onChatDispTypeSet       { get { return _onChatDispTypeSet; } }
    public ChatAddEvent             onLogAdded              { get { return _onLogAdded; } }
    public ChatAddEvent             onLogRemoved            { get { return _onLogRemoved; } }
    public DispLogChangeEvent        onDispLogChanged        { get { return _onDispLogChanged; } }

    /// <summary>
    /// Every stored element sits here in arrival order and also in exactly one of the two capped
    /// lists below, which only decide what to evict.
    /// </summary>
    List<ChatElement> allLogList;
    List<ChatElement> chatLogList;
    List<ChatElement> systemLogList;

    public ChatDatas()
    {
        // 初期化
        allLogList = new List<ChatElement>(SystemLogMax + ChatLogMax + 50);
        systemLogList = new List<ChatElement>(ChatLogMax);
        chatLogList = new List<ChatElement> (SystemLogMax);

        // These run before remarkTypeDisableChecker is assigned, so they must not reach anything
        // that uses it; DispTypeClear moves the mask from 0 to AllDispMask.
        RemarkTypeClear();
		DispTypeClear ();

        remarkTypeDisableChecker = new RemarkTypeDisableChecker();
    }

    public ChatElement[] allLogDatas { get { return allLogList.ToArray(); } }

    /// <summary>
    /// Returns a new array on each call, filtered by the stored isDisp flags rather than by the
    /// mask, in arrival order.
    /// </summary>
    public ChatElement[] displayDatas { get { return allLogList.FindAll((ChatElement log)=> { return log.isDisp; }).ToArray(); } }
    public int displayBitMask { get; private set; }

    public RemarkTypeDisableChecker remarkTypeDisableChecker  { get; private set; }
    
    ChatType _remarkType;
	public ChatType remarkType 
	{
		get { return this._remarkType; }
        set
		{
			// The event fires only on a real change, so assigning the current type raises nothing.
			if (this._remarkType != value) 
			{
                this._remarkType = value;
				this.onChatRemarkTypeChanged.Invoke (this._remarkType);
			}
		}
	}
	
	public void CheckRemarkType()
	{
        // The check is skipped while logged out or while login is still in progress, which leaves
        // the type as it is.
        if (NetManager.inst.isLogin && !NetManager.inst.isLoginWorking)
        {
            if (!this.remarkTypeDisableChecker.Check(this.remarkType))
            {
                // 最後に発言した種類が使えない状態なので、初期化
                this.remarkType = ChatType.SAY;
            }
        }
	}

    public void AddTextMessage(string in_name, string in_message, ChatType in_chatType, int in_charNo, bool in_isGm = false, int in_TargetCharNo = 0)
    {
		var chatTypeInfo = ChatTypeInfo.GetChatTypeInfo (in_chatType);

		if (chatTypeInfo != null) 
		{
            var newLogText = new ChatElement(chatTypeInfo, in_name, in_message, in_charNo, in_TargetCharNo);
			AddLog (newLogText);
		}
    }

    public void AddLog(ChatElement newMessage)
    {
		// Decided against the mask at add time; with only SAY shown (mask 2), a SHOUT (bit 4)
		// gives 2 & 4 = 0 and is stored hidden.
		newMessage.isDisp = ((this.displayBitMask & newMessage.chat_type.maslBit) > 0);

        ChatElement removedMessage = null;
		// Eviction stays within the element's own kind: the 101st player line drops the oldest
		// player line and leaves system lines untouched.
		if (newMessage.chat_type.isSystem)
        {
            systemLogList.Add(newMessage);
            if (systemLogList.Count > SystemLogMax)
            {
                removedMessage = systemLogList[0];
                systemLogList.RemoveAt(0);
            }
        }
        else
        {
            chatLogList.Add(newMessage);
            if (chatLogList.Count > ChatLogMax)
            {
                removedMessage = chatLogList[0];
                chatLogList.RemoveAt(0);
            }
        }

        allLogList.Add(newMessage);
		// Listeners see the addition before the removal, so for a moment the log holds one line
		// over its cap.
		onLogAdded.Invoke (newMessage);

        if (removedMessage != null)
        {
            // Removal is by reference, found by a linear search of the master list.
            allLogList.Remove(removedMessage);
            onLogRemoved.Invoke(removedMessage);
        }
    }

    public void DispChange(ChatType type, bool visible)
    {
        if (visible)
        {
            AddDispMask(type);
        }
        else
        {
            RemoveDispMask(type);
        }
    }


    /// <summary>
    /// 表示チャットタイプを追加する
    /// </summary>
    /// <param name="type">追加するタイプ</param>
    public void AddDispMask(ChatType type)
    {
        var chatTypeInfo = ChatTypeInfo.GetChatTypeInfo(type);
        if (chatTypeInfo != null)
        {
            var current = this.displayBitMask;
            // Setting a bit that is already set changes nothing and raises no event; with
            // WVWTEAMAll already shown, adding WVWFIXED is silent because the two share a bit.
            this.displayBitMask |= chatTypeInfo.maslBit;
            if (current != this.displayBitMask)
            {
                UpdatedisplayDataList();
                this.onChatDispTypeChanged.Invoke(type, true);
            }
        }
    }

    /// <summary>
    /// 表示チャットタイプを外す
    /// </summary>
    /// <param name="type"></param>
    public void RemoveDispMask(ChatType type)
    {
        var chatTypeInfo = ChatTypeInfo.GetChatTypeInfo(type);
        if (chatTypeInfo != null)
        {
            var current = this.displayBitMask;
            // Clears the type's bit, which also hides every other type that shares it.
            this.displayBitMask &= ~(chatTypeInfo.maslBit);
            if (current != this.displayBitMask)
            {
                UpdatedisplayDataList();
                this.onChatDispTypeChanged.Invoke(type, false);
            }
        }
    }

    /// <summary>
    /// 表示対象チャットタイプを設定
    /// </summary>
    /// <param name="type"></param>
    public void SetDispMask(ChatType type)
    {
        // -1 marks a type with no info; the check below then leaves the mask and the listeners
        // untouched.
        int setMask = -1;	// 設定用のマスク(-1はdefault)
        if (type != ChatType.ALL)
        {
            var type_info = ChatTypeInfo.GetChatTypeInfo(type);
            if (type_info != null)
            {
                setMask = type_info.maslBit;
            }
        }
        else
        {
            setMask = AllDispMask;
        }

        // Unlike the add and remove methods, this replaces the whole mask and reports the new mask
        // value rather than the type.
        if (setMask >= 0 && this.displayBitMask != setMask)
        {
            this.displayBitMask = setMask;
            UpdatedisplayDataList();
            this.onChatDispTypeSet.Invoke(this.displayBitMask);
        }
    }


	public bool TypeEnabled(int category_bit)
	{
		// Any shared bit counts, so a value holding several bits passes if one of them is shown.
		return (this.displayBitMask & category_bit) > 0;
	}

    void UpdatedisplayDataList()
    {
        // Recomputes every stored element before listeners get the filtered array, so displayDatas
        // matches the new mask afterwards.
        for(int i = 0; i < allLogList.Count; ++i)
        {
            var log = allLogList[i];
            log.isDisp = ((this.displayBitMask & log.chat_type.maslBit) > 0);
        }
        this.onDispLogChanged.Invoke(Array.FindAll(this.allLogDatas, (ChatElement log) => { return log.isDisp; }));
    }

    public void SetRemarkType(ChatType type)
    {
        // A type the checker rejects is ignored, and the current type is kept.
        if (this.remarkTypeDisableChecker.Check(type))
        {
            this.remarkType = type;
        }
    }

	public void LogClear()
	{
        allLogList.Clear ();
        systemLogList.Clear();
        chatLogList.Clear();
		// Listeners receive an empty array; onLogRemoved is not raised for the cleared lines, and
		// the display mask and speaking type are kept.
		this.onDispLogChanged.Invoke (allLogDatas);
        this.lastSentWhisperCharaNo = 0;
    }

	public void RemarkTypeClear()
	{
		this.remarkType = ChatType.SAY;
	}

	public void DispTypeClear()
	{
        this.SetDispMask (ChatType.ALL);
	}

    public int lastSentWhisperCharaNo { get; set; }

}
