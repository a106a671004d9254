namespace StringVerschluesselung
{
    /// <summary>
    /// Stand-in for the project's TripleDES decoder of its hidden strings (passwords in the configs):
    /// it decodes nothing and hands the text back.
    /// </summary>
    public static class TripleDes
    {
        public static string Decrypt(string text)
        {
            return text;
        }
    }
}
