namespace LocalizationEditor
{
    /// <summary>
    /// A language that texts can be written in, as LECultureFactory makes it.
    /// </summary>
    public abstract class LECulture
    {
        /// <summary>
        /// The language's name in the language itself.
        /// </summary>
        public abstract string NativeName { get; }
    }
}
