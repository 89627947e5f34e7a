/// <summary>A condition on an item that the item finder checks (the ItemFindRule* classes).</summary>
public interface ItemFindRule
{
	bool IsOK(FullItemInfo item);
}
