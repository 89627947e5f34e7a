/*
 * Holds the player's fixed chat messages with stamp ids and stores them in a binary file under
 * Application.temporaryCachePath. A PlayerPrefs key marks a completed save. LoadAllSettings reads
 * the file only when both the key and the file exist, deleting the key when reading fails, and
 * uses fifteen localized defaults when it gets no entries. SaveAllSettings and TrimData report
 * changes through onEdited.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class FixedStringTableData
{
    public FixedMessagePair[] messages;
}

[System.Serializable]
public struct FixedMessagePair
{
    public readonly string message;
    public readonly int stampId;

    public FixedMessagePair(string message, int stampId)
    {
        this.message = message;
        this.stampId = stampId;
    }
}

public class FixedChatMessageList
{
    /// <summary>
    /// Only the key's presence is checked; its stored value is never read.
    /// </summary>
    private const string FIXED_STRING_DATA_KEY = "FixedStringData";

    //--- プロパティ

    public FixedMessagePair[] datas { get; private set; }

    //--- メソッド
    //--- 定型文を保存.
    public void SaveAllSettings(FixedMessagePair[] messages)
    {
        // datas is replaced and onEdited raised even when writing fails; only the PlayerPrefs key
        // depends on success.
        var isSaved = SaveFixedStrings(messages, Application.temporaryCachePath + "/FixedChatData.bin");
        this.datas = messages;
        if (isSaved)
        {
            PlayerPrefs.SetInt(FIXED_STRING_DATA_KEY, 1);
        }

        this.onEdited.Invoke(messages);
    }

    private bool SaveFixedStrings(FixedMessagePair[] datas, string path)
    {
        bool success = true;
        var data = new FixedStringTableData();
        data.messages = datas;
        // FileMode.Create truncates an existing file; only exceptions from writing set success to
        // false.
        using (var fs = new FileStream(path, FileMode.Create))
        {
            var writer = new BinaryWriter(fs);
            try
            {
                WriteTableData(writer, data);
                writer.Flush();
            }
            catch (System.Exception)
            {
                success = false;
            }
        }
        return success;
    }

    // 定型文を取得.
    public void LoadAllSettings()
    {
        FixedMessagePair[] messages = LoadFixedStrings(Application.temporaryCachePath + "/FixedChatData.bin");
        // A missing file, missing key, read error or saved empty array all yield length 0, which
        // selects the defaults.
        if (messages.Length == 0)
        {
            messages = GetDefaultFixedStrings();
        }
        this.datas = messages;
    }

    private FixedMessagePair[] LoadFixedStrings(string path)
    {
        if (PlayerPrefs.HasKey(FIXED_STRING_DATA_KEY) && File.Exists(path))
        {
            FixedStringTableData data;
            using (Stream fs = File.OpenRead(path))
            {
                var reader = new BinaryReader(fs);
                try
                {
                    data = ReadTableData(reader);
                }
                catch (System.Exception)
                {
                    PlayerPrefs.DeleteKey(FIXED_STRING_DATA_KEY);
                    return new FixedMessagePair[0];
                }
            }
            return data.messages;
        }
        // Without both the key and the file the key is removed, so a leftover key never points at
        // a missing file.
        PlayerPrefs.DeleteKey(FIXED_STRING_DATA_KEY);
        return new FixedMessagePair[0];
    }

    /// <summary>
    /// Layout: Int32 count (-1 for a null array), then per entry a bool for whether message exists,
    /// the string when it does, and Int32 stampId. Example: one pair ("hi", 3) writes count 1,
    /// true, length-prefixed "hi", then 3.
    /// </summary>
    private static void WriteTableData(BinaryWriter writer, FixedStringTableData data)
    {
        if (data.messages == null)
        {
            writer.Write(-1);
            return;
        }
        writer.Write(data.messages.Length);
        foreach (var pair in data.messages)
        {
            writer.Write(pair.message != null);
            if (pair.message != null)
            {
                writer.Write(pair.message);
            }
            writer.Write(pair.stampId);
        }
    }

    private static FixedStringTableData ReadTableData(BinaryReader reader)
    {
        var data = new FixedStringTableData();
        // Reads fields in the same order WriteTableData writes them; a negative count returns data
        // whose messages stays null.
        int count = reader.ReadInt32();
        if (count < 0)
        {
            return data;
        }
        // Each entry takes at least five bytes, so a count above the stream length in bytes cannot
        // be valid and is rejected before allocating the array.
        if (count > reader.BaseStream.Length)
        {
            throw new InvalidDataException();
        }
        data.messages = new FixedMessagePair[count];
        for (var i = 0; i < count; i++)
        {
            string message = reader.ReadBoolean() ? reader.ReadString() : null;
            int stampId = reader.ReadInt32();
            data.messages[i] = new FixedMessagePair(message, stampId);
        }
        return data;
    }

    // 固定文言初期化.
    public FixedMessagePair[] GetDefaultFixedStrings()
    {
        // Stamp ids 1 to 15 follow the message order.
        FixedMessagePair[] dataArray =
        {
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_1), 1),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_2), 2),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_3), 3),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_4), 4),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_5), 5),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_6), 6),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_7), 7),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_8), 8),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_9), 9),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_10), 10),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_11), 11),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_12), 12),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_13), 13),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_14), 14),
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.FIXED_CHAT_MESSAGE_15), 15),
        };
        return dataArray;
    }

    public void TrimData(int[] unlockStampIds)
    {
        // Sorts the caller's array in place, which BinarySearch requires.
        System.Array.Sort(unlockStampIds);
        bool trimed = false;
        for (var i = 0; i < this.datas.Length; i++)
        {
            // Example: unlocked ids [3, 1] and an entry with stamp 2 gives a negative search
            // result, so that stamp becomes 0 and the message is kept; entries with stamp 0 or
            // less are left alone.
            if (this.datas[i].stampId > 0 && System.Array.BinarySearch(unlockStampIds, this.datas[i].stampId) < 0)
            {
                trimed = true;
                this.datas[i] = new FixedMessagePair(this.datas[i].message, 0);
            }
        }
        // Listeners hear only about real changes; the trimmed data is not written to disk here.
        if (trimed)
        {
            this.onEdited.Invoke(this.datas);
        }
    }

    //--- 内部クラス、定義

    public virtual EditEvent onEdited
    {
        get { return this._onEdited; }
    }

    public class EditEvent : UnityEvent<FixedMessagePair[]> { }

    //--- フィールド

    private EditEvent _onEdited = new EditEvent();
}
