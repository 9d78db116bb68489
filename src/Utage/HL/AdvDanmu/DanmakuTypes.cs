using System;
using System.Security.Cryptography;
using System.Text;

namespace Utage.HL.AdvDanmu
{
    /// <summary>
    /// Comment colours as stored and sent: the colour palette's index + 1.
    /// </summary>
    public enum DanmakuColor
    {
        Red = 1,
        Orange,
        Yellow,
        LightGreen,
        Green,
        Aqua,
        Blue,
        Purple,
        Pink,
        Black,
        Gray,
        White
    }

    public enum DanmakuDisplayArea
    {
        Full,
        Half,
        Quarter
    }

    public enum DanmakuFontSize
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// Request signing for the comments server.
    /// </summary>
    public static class StringEncryption
    {
        public static string GenerateNonce()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16);
        }

        /// <summary>
        /// Lower-case hex MD5 of json followed by key.
        /// </summary>
        public static string Md5Signature(string json, string key)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(json + key));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
