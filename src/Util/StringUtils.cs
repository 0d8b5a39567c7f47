using System;

namespace QuavoRix.Util
{
    class StringUtils
    {
        /// <summary>
        /// Takes the text between the last '/' before the last '?' and that '?', or the end of the
        /// string. For example, ".../items/42?x=1" and ".../items/42?x=a/b" give 42. Non-numeric
        /// text makes Convert.ToInt32 throw.
        /// </summary>
        public static int GetIdForDetailView(string uri)
        {
            int indexQuestionMark = uri.LastIndexOf("?");
            if (indexQuestionMark == -1)
            {
                indexQuestionMark = uri.Length;
            }
            // The query may hold slashes of its own.
            int index = uri.LastIndexOf("/", indexQuestionMark - 1);
            string id = uri.Substring(index + 1, indexQuestionMark - index - 1);

            return Convert.ToInt32(id);
        }

        /// <summary>
        /// Matches the first occurrence of param as plain text and returns "" when it is absent.
        /// For example, "a=1&amp;b=2" with "b=" gives "2".
        /// </summary>
        public static string GetValueFromUri(string uri, string param)
        {
            int index = uri.IndexOf(param);
            if (index == -1)
            {
                return "";
            }

            index = index + param.Length;
            int indexEnd = uri.IndexOf("&", index);
            if (indexEnd == -1)
            {
                indexEnd = uri.Length;
            }

            return uri.Substring(index, indexEnd - index);
        }
    }
}
