/*
 * Appends formatted text plus a line terminator and returns the same builder so calls can be
 * chained.
 */
using System.Text;

namespace SystemExtension.Text.StringBuilder
{
    public static class Extension
    {
        public static System.Text.StringBuilder AppendLineFormat(this System.Text.StringBuilder instance, string format, params object[] args)
        {
            instance.AppendFormat(format, args);
            instance.AppendLine();
            return instance;
        }
    }
}
