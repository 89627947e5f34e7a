using System;

/// <summary>The number of a seat in a field (a player's or a mob's place); NONE is no seat. Converts to and from int.</summary>
public struct SeatNo : IEquatable<SeatNo>
{
	public static readonly SeatNo NONE = new SeatNo(-1);

	readonly int value;

	public SeatNo(int value)
	{
		this.value = value;
	}

	public static implicit operator int(SeatNo seatNo) { return seatNo.value; }

	public static implicit operator SeatNo(int value) { return new SeatNo(value); }

	public bool Equals(SeatNo other) { return value == other.value; }

	public override bool Equals(object obj) { return obj is SeatNo && Equals((SeatNo)obj); }

	public override int GetHashCode() { return value; }

	public override string ToString() { return value.ToString(); }
}
