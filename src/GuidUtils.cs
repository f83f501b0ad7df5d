using System;

namespace GarvaNo
{
    /// <summary>
    /// A short text form of a Guid: its 16 bytes in URL-safe base64 without padding (22
    /// characters instead of 36).
    /// </summary>
    public static class GuidUtils
    {
        public static string GuidToString(Guid guid)
        {
            return Convert.ToBase64String(guid.ToByteArray()).Substring(0, 22).Replace('+', '-').Replace('/', '_');
        }

        public static Guid StringToGuid(string s)
        {
            return new Guid(Convert.FromBase64String(s.Replace('-', '+').Replace('_', '/') + "=="));
        }
    }
}
