using System;
using System.Text;

namespace VellaLix.Utils
{
    public static class LogUtil
    {
        // The text's UTF-8 bytes in Base64, so that a log line does not show it plainly.
        public static String Base64Log(String text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
