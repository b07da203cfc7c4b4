using System;

namespace Errors2
{
    /// <summary>
    /// The library's own exception: a message together with the error code of the failure.
    /// </summary>
    public class FormulaException : Exception
    {
        internal readonly Codes3.ErrorCode code;

        public FormulaException(Codes3.ErrorCode code, string message) : base(message)
        {
            this.code = code;
        }
    }
}
