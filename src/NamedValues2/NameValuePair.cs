/*
 * Holds one name and one value string, set once in the constructor and exposed only through
 * GetName and GetValue.
 */
using Runtime3;

namespace NamedValues2
{
    internal class NameValuePair
    {
        private string name;
        private string itemValue;

        public NameValuePair(string name, string itemValue)
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            this.name = name;
            this.itemValue = itemValue;
        }

        public string GetName()
        {
            return this.name;
        }

        public string GetValue()
        {
            return this.itemValue;
        }
    }
}
