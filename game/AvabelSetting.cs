using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The client's settings file (AvabelSetting.xml, read at start-up): the server list, emergency and maintenance notices,
/// cache settings and, per platform, the switches and links of that platform.
/// </summary>
[XmlRoot("AvabelSetting")]
public class AvabelSetting
{
	public static AvabelSetting Instance { get; private set; } = new AvabelSetting();

	/// <summary>Values that differ from platform to platform.</summary>
	public class Data
	{
		[XmlAttribute] public string Platform = string.Empty;
		public string MarketUrl = string.Empty;
		public string ApkUrl = string.Empty;
		public string VersionupUrl = string.Empty;
		public string PromotionUrl = string.Empty;
		public string EmergencyUrl = string.Empty;
		public string MentenansUrl = string.Empty;
		public string LineUrlScheme = string.Empty;
		public string LinePackageName = string.Empty;
		public string Infomation = string.Empty;
		public string NewClientVersion = "0.0.0";
		public string NoticeMessage = string.Empty;
		public string FriendInvitationUrl = string.Empty;
		public bool IgnoreStartupWebApiAll;
		public bool IgnoreFirstOpenBrowser;
		public bool IgnoreDrawRangeNoticeServer;
		public bool IgnoreACShop;
		public bool IgnoreWebApiOnTimeout;
		public bool ForceSelectInternationalServer;
		public bool IgnoreSmartBeat;
		public bool IgnoreSerialCode;
		public bool IgnoreNeoAuthLogin;
		public bool IgnoreInternalResources;
		public bool IgnoreGachaAddStatus;
		public bool IgnoreFriendCode;
		public bool IgnoreAppsFlyer;
		public bool IgnoreUserAffiliate;
		public bool IgnoreStoreReview;
		public bool IgnoreStartupCourseInfoWebApi;
		public bool NotUseHttpsOnWebviewLogin;
		public int FreeMemorySpaceThreshold;
		public int ACShopGuideDaysInventory;
		public int ACShopItemIdDungeonPoint;
		public int ACShopItemIdBagWeight;
		public int ACShopItemIdBagFrame;
		public int ACShopItemIdPetBoxFrame;
		public int ACShopItemIdDefenseStamina;
		public int ACShopGachaIdEquipUpgrade;
		public int ACShopGachaIdEquipEvolution;
		public int ACShopGachaIdEquipElement;
		public int ACShopGachaIdEquipLvUnlimit;
		public string[] PlayerPrefsDelKey;
		public LinkIconData[] OtherLinkIconList = new LinkIconData[0];
	}

	public List<ServerInfo> ServerInfoList = new List<ServerInfo>();
	public List<Data> Platforms = new List<Data>();

	public bool EmergencyExist;
	public string EmergencyText = string.Empty;
	public bool MentenansExist;
	public string MentenansText = string.Empty;
	public bool MyCacheSystem;
	public bool isEncryption;
	public bool CRCCheck;
	public int CachingExpirationDelayDay = -1;
	public bool NeedForceOptionSetting;

	/// <summary>The servers of this file are development servers: the game allows its debug menus (GameSystemBase.isDevelopServer).</summary>
	public bool isDevelopServer;

	/// <summary>Host (and port) of the game's web API (GameConstants.WebAPIHttpHost).</summary>
	public string WebAPIHttpHost = string.Empty;

	/// <summary>
	/// Reads the settings file's text and makes it the one in use; the first server is the current one until one is chosen.
	/// A resource URL without a scheme is a folder under the streaming assets; one that begins with "/" is a path on the web API's host.
	/// </summary>
	public static void Load(string xml)
	{
		var overrides = new XmlAttributeOverrides();
		overrides.Add(typeof(ServerInfo), "serverMappingInfoList", new XmlAttributes { XmlIgnore = true });
		using (var reader = new StringReader(xml))
		{
			Instance = (AvabelSetting)new XmlSerializer(typeof(AvabelSetting), overrides).Deserialize(reader);
		}
		foreach (var server in Instance.ServerInfoList)
		{
			server.ResourceServerUrl = LocalUrl(server.ResourceServerUrl);
			server.ResourceServerXmlUrl = LocalUrl(server.ResourceServerXmlUrl);
		}
		GameSystemBase.isDevelopServer = Instance.isDevelopServer;
		if (ServerInfo.currentServerInfo == null && Instance.ServerInfoList.Count > 0)
		{
			ServerInfo.currentServerInfo = Instance.ServerInfoList[0];
		}
	}

	static string LocalUrl(string url)
	{
		if (string.IsNullOrEmpty(url) || url.Contains("://")) return url;
		if (url.StartsWith("/")) return "http://" + Instance.WebAPIHttpHost + url;
		return "file://" + Application.streamingAssetsPath + "/" + url;
	}

	/// <summary>The values of the platform this runs on (the entry without a platform name if none names it).</summary>
	public Data GetDataOnPlatform()
	{
		string name = Application.platform.ToString();
		var found = Platforms.Find(p => p.Platform == name) ?? Platforms.Find(p => string.IsNullOrEmpty(p.Platform));
		if (found == null)
		{
			found = new Data();
			Platforms.Add(found);
		}
		return found;
	}

	[XmlIgnore] public string MarketUrlOnPlatform { get { return GetDataOnPlatform().MarketUrl; } }
	[XmlIgnore] public string ApkUrlOnPlatform { get { return GetDataOnPlatform().ApkUrl; } }
	[XmlIgnore] public string VersionupUrlOnPlatform { get { return GetDataOnPlatform().VersionupUrl; } }
	[XmlIgnore] public string PromotionUrlOnPlatform { get { return GetDataOnPlatform().PromotionUrl; } }
	[XmlIgnore] public string EmergencyUrlOnPlatform { get { return GetDataOnPlatform().EmergencyUrl; } }
	[XmlIgnore] public string MentenansUrlOnPlatform { get { return GetDataOnPlatform().MentenansUrl; } }
	[XmlIgnore] public string LineUrlSchemeOnPlatform { get { return GetDataOnPlatform().LineUrlScheme; } }
	[XmlIgnore] public string LinePackageNameOnPlatform { get { return GetDataOnPlatform().LinePackageName; } }
	[XmlIgnore] public string InfomationOnPlatform { get { return GetDataOnPlatform().Infomation; } }
	[XmlIgnore] public string NewClientVersionOnPlatform { get { return GetDataOnPlatform().NewClientVersion; } }
	[XmlIgnore] public bool IgnoreStartupWebApiAllOnPlatform { get { return GetDataOnPlatform().IgnoreStartupWebApiAll; } }
	[XmlIgnore] public bool IgnoreFirstOpenBrowserOnPlatform { get { return GetDataOnPlatform().IgnoreFirstOpenBrowser; } }
	[XmlIgnore] public bool IgnoreDrawRangeNoticeServerOnPlatform { get { return GetDataOnPlatform().IgnoreDrawRangeNoticeServer; } }
	[XmlIgnore] public LinkIconData[] OtherLinkIconList { get { return GetDataOnPlatform().OtherLinkIconList; } }
}
