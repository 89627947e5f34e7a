using System.IO;
using System.Xml.Serialization;

/// <summary>The planners' switches of running events (PlannerSetting.xml, read at start-up).</summary>
[XmlRoot("PlannerSetting")]
public class PlannerSetting
{
	public static PlannerSetting instance { get; private set; } = new PlannerSetting();

	/// <summary>The world-vs-world event runs in its all-server mode.</summary>
	public bool isWvWASFMode;

	/// <summary>Reads the file's text and makes it the one in use.</summary>
	public static void Load(string xml)
	{
		using (var reader = new StringReader(xml))
		{
			instance = (PlannerSetting)new XmlSerializer(typeof(PlannerSetting)).Deserialize(reader);
		}
	}
}
