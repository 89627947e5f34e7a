using System;

/// <summary>The parts a character may take (hair types, face types), one table file each (id, name, sex, resourceId).</summary>
public class CharactorPartsData : DatTable<CharactorPartsInfo>
{
	public CharactorPartsData(string fileName) : base(fileName) { }

	public CharactorPartsInfo this[int index] { get { return elements[index]; } }

	public CharactorPartsInfo Find(Predicate<CharactorPartsInfo> match) { return Array.Find(elements, match); }

	public int FindIndex(Predicate<CharactorPartsInfo> match) { return Array.FindIndex(elements, match); }
}
