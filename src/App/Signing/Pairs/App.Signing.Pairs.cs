namespace App.Signing.Pairs
{
    /// <summary>
    /// An attribute name and value, written as given and in the order added.
    /// </summary>
    internal class NameValuePair
    {
        internal string Name;

        internal string Value;

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
