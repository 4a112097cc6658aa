namespace VellevanX.Core
{
    /// <summary>
    /// What a data access call found.
    /// </summary>
    public enum ReturnCodes
    {
        RETCODE_SUCCESS = 0,
        RETCODE_NOT_FOUND = 1,
        RETCODE_ERROR = 2
    }
}
