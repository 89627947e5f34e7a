/*
 * Writes 32-bit and 16-bit integers into a byte array most significant byte first, and reads them
 * back through BitConverterBe.
 */
using UnityEngine;

public static class BinUtil
{
  public static void SetIntBe(byte[] bin,int offset,int val)
  {
    // Example: 0x01020304 written at offset 0 yields bytes 01 02 03 04.
    bin[offset+3]=(byte)(val>>0);
    bin[offset+2]=(byte)(val>>8);
    bin[offset+1]=(byte)(val>>16);
    bin[offset]=(byte)(val>>24);
  }
  public static void SetShortBe(byte[] bin,int offset,int val)
  {
    bin[offset+1]=(byte)(val>>0);
    bin[offset]=(byte)(val>>8);
  }

  public static int GetIntBe(byte[] bin,int offset)
  {
    return System.BitConverterBe.ToInt32(bin,offset);
  }
  public static short GetShortBe(byte[] bin,int offset)
  {
    return System.BitConverterBe.ToInt16(bin,offset);
  }
}
