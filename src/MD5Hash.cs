namespace Engine
{
    /// <summary>
    /// MD5 of a byte array as a lowercase hex string.
    /// </summary>
    public static class MD5Hash
    {
        public static string Get(byte[] data)
        {
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(data);
            System.Text.StringBuilder sb = new System.Text.StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
