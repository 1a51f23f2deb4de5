/*
 * Returns a readable marker in place of an empty key for log messages, and any other key
 * unchanged.
 */
namespace Assets.Scripts.General
{
    internal class Utils
    {
        public static string checkKey(string key)
        {
            if (string.Empty.Equals(key))
            {
                return "(empty key/ID)";
            }
            return key;
        }
    }
}
