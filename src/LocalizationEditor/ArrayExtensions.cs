/*
 * True only when the array is non-null and index lies in 0 to Length-1.
 */
using System;

namespace LocalizationEditor
{
    public static class ArrayExtensions
    {
        public static bool IsValidIndex(this Array variable, int index)
        {
            return index > -1 && variable != null && index < variable.Length;
        }
    }
}
