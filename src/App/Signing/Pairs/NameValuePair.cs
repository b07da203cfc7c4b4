namespace App.Signing.Pairs
{
    /// <summary>
    /// An attribute name and value, written as given and in the order added.
    /// </summary>
    internal class NameValuePair
    {
        internal string Name;

        internal string Value;

        /// <summary>
        /// The attribute value under the name the package signer uses.
        /// </summary>
        internal string afls
        {
            get { return Value; }
        }

        public NameValuePair(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
