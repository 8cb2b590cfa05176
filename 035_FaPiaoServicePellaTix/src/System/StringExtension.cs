/*
 * String helper of this part beside those of ComonBase (003): RenleDex (032) holds it as
 * not_ReadOnlyQY.
 */
namespace System
{
    static class StringExtensionFile
    {
        /// <summary>
        /// Clears the read-only mark of the file, if it exists.
        /// </summary>
        public static void not_ReadOnly(this string filepath)
        {
            filepath.not_ReadOnlyQY();
        }
    }
}
