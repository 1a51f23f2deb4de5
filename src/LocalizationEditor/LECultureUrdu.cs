namespace LocalizationEditor
{
    /// <summary>
    /// Urdu, given by hand rather than by the platform's culture list.
    /// </summary>
    public class LECultureUrdu : LECulture
    {
        public override string NativeName
        {
            get { return "اردو"; }
        }
    }
}
