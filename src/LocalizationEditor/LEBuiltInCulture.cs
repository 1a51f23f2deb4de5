namespace LocalizationEditor
{
    using System.Globalization;

    /// <summary>
    /// A language the platform knows. A code it does not know throws CultureNotFoundException.
    /// </summary>
    public class LEBuiltInCulture : LECulture
    {
        private readonly CultureInfo info;

        public LEBuiltInCulture(string code) : this(new CultureInfo(code))
        {
        }

        public LEBuiltInCulture(CultureInfo info)
        {
            this.info = info;
        }

        public override string NativeName
        {
            get { return info.NativeName; }
        }
    }
}
