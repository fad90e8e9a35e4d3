namespace Game.Config
{
    /// <summary>
    /// Fixed config ids the code reads by name; each name carries its id.
    /// </summary>
    public static class StaticIntegerConfig
    {
        /// <summary>
        /// TranslationConfig 11014060.
        /// </summary>
        public const int B_11014060 = 11014060;
    }
}
