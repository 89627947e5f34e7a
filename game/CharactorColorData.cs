using System;

/// <summary>The colours a character may take (hair, skin), one table file each (id, name, color).</summary>
public class CharactorColorData : DatTable<CharactorColorInfo>
{
	public CharactorColorData(string fileName) : base(fileName) { }

	public CharactorColorInfo this[int index] { get { return elements[index]; } }

	public CharactorColorInfo Find(Predicate<CharactorColorInfo> match) { return Array.Find(elements, match); }

	public int FindIndex(Predicate<CharactorColorInfo> match) { return Array.FindIndex(elements, match); }
}
