namespace DiagnoseFramework
{
    public static class DefinedFilePaths
    {
        /// <summary>
        /// The HKEY_CURRENT_USER key under which folder values are kept; callers append the sub-key.
        /// </summary>
        public const string BaseRegistry = @"Software\DiagnoseFramework\";
    }
}
