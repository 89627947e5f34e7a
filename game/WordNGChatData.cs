using System;
using System.Text;

/// <summary>The words that chat and names may not contain (table file WordNGChatData: word); each is masked with '*'.</summary>
public class WordNGChatData : DatTable<WordNGChatData.Row>
{
	public class Row
	{
		public string word;
	}

	/// <summary>The text with every NG word (any case) replaced by as many '*'.</summary>
	public string changeString(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		var result = new StringBuilder(text);
		foreach (var row in elements)
		{
			if (string.IsNullOrEmpty(row.word)) continue;
			int at = 0;
			while ((at = result.ToString().IndexOf(row.word, at, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				for (int i = 0; i < row.word.Length; i++) result[at + i] = '*';
				at += row.word.Length;
			}
		}
		return result.ToString();
	}
}
