// MD5 of a byte array as a lowercase hex string.
namespace Engine
{
    public static class MD5Hash
    {
        public static string Get(byte[] data)
        {
            return System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data)).ToLowerInvariant();
        }
    }
}
