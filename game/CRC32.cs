/*
 * The standard CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320) of a byte array, used to
 * check downloaded asset bundles against the revision list.
 */
public static class CRC32
{
    static readonly uint[] s_Table = MakeTable();

    static uint[] MakeTable()
    {
        uint[] table = new uint[256];
        for (uint i = 0; i < 256; i++)
        {
            uint c = i;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }
            table[i] = c;
        }
        return table;
    }

    public static uint Calc(byte[] data)
    {
        uint crc = 0xFFFFFFFFu;
        if (data != null)
        {
            foreach (byte b in data)
            {
                crc = s_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
        }
        return crc ^ 0xFFFFFFFFu;
    }
}
