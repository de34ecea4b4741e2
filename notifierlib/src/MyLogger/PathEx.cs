using System.IO;

namespace MyLogger
{
    /// <summary>
    /// Path helpers shared by the settings and the strings loader.
    /// </summary>
    public static class PathEx
    {
        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        /// <summary>
        /// "Software\Co" becomes "Software\Co\"; a path that already ends in a backslash, or an
        /// empty one, comes back as it is.
        /// </summary>
        public static string AddBackSlash(string path)
        {
            if (string.IsNullOrEmpty(path) || path.EndsWith("\\"))
            {
                return path;
            }
            return path + "\\";
        }

        /// <summary>
        /// The last path segment of a URL, without its query: ".../dl/setup_x.exe?a=1" gives
        /// "setup_x.exe".
        /// </summary>
        public static string GetFileNameFromUrl(this string url)
        {
            string path = url.Split('?', '#')[0];
            return path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
