namespace cab
{
    /// <summary>
    /// A fixed table of names, one for each value of an enumeration (Operations.OperationRule
    /// keeps the names of the guide formula operations in one).
    /// </summary>
    internal class NameTable
    {
        private readonly string[] names;

        internal NameTable(string[] names)
        {
            this.names = names;
        }
    }
}
