using System.Collections.Generic;

/// <summary>
/// The short symbols that the avatar model names are built from (table file AvatarSymbolData: kind, no, symbol),
/// kind being site, sex, job or wep; a list is indexed by no.
/// </summary>
public class AvatarSymbolData : DatTable<AvatarSymbolData.Row>
{
	public class Row
	{
		public string kind;
		public int no;
		public string symbol;
	}

	/// <summary>The avatar code turns model names into part ids with these symbols.</summary>
	protected override void OnLoaded()
	{
		AvatarDisplay.CreateStaticMember(this);
	}

	public string[] getSiteSymS() { return Symbols("site"); }

	public string[] getSexSymS() { return Symbols("sex"); }

	public string[] getJobSymS() { return Symbols("job"); }

	public string[] getWepSymS() { return Symbols("wep"); }

	string[] Symbols(string kind)
	{
		var rows = FindRows(kind);
		int count = 0;
		foreach (var row in rows) count = System.Math.Max(count, row.no + 1);
		var result = new string[count];
		foreach (var row in rows) result[row.no] = row.symbol;
		return result;
	}
}
