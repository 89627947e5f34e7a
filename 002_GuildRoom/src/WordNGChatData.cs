using System;
using System.Collections.Generic;
using System.Linq;

public class WordNGChatData
{
    public string changeString(string a0) {  return default; }
    public void dispose() {  }
}
