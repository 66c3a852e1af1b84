using System.Linq;

namespace RenriTia._0_
{
    static class StringExtensions
    {
        /// <summary>
        /// Removes what a Windows file name can't hold: \ / : * ? " &lt; &gt; | and control
        /// characters.
        /// </summary>
        public static string clean(this string text)
        {
            return new string(text.Where(c => "\\/:*?\"<>|".IndexOf(c) < 0 && !char.IsControl(c)).ToArray());
        }
    }
}
