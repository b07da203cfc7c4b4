namespace Obritix.Platform.Utils.Core.Encoding
{
    /// <summary>
    /// How the letters of an encoded request value are cased: as the encoder gives them, or
    /// turned to lower or upper case.
    /// </summary>
    public enum RequestItemCaseType
    {
        Default = 0,
        Lower = 1,
        Upper = 2,
    }
}
