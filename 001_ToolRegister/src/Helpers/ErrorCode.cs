namespace ToolRegister.Helpers
{
    /// <summary>
    /// ErrorCode values of the server's answers that the app names. 1 also stands for the app's
    /// own transport failures (WebService.cs) and registration answers 2, so AccessToken is 3.
    /// </summary>
    public static class ErrorCode
    {
        public const int Success = 0;
        public const int AccessToken = 3;
    }
}
