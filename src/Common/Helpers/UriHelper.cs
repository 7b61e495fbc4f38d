/*
 * String helpers for building and checking URIs. GetFullUriPath joins a base and a relative path
 * by hand. It turns backslashes into slashes and repairs the slashes after http: and https:. It
 * then resolves ".." segments with a stack and rebuilds the path. GetAbsoluteUriPath leaves the
 * resolution to System.Uri instead. The other members test for absolute or web URIs and convert
 * slash styles or strip protocols.
 */
namespace Common.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Web;

    using EnsureThat;

    public static class UriHelper
    {
        public static string GetFullUriPath(string path1, string path2)
        {
            path1.Ensure(nameof(path1)).IsNotNull();
            path2.Ensure(nameof(path2)).IsNotNull();

            var path = NormalizeSlashes(path1) + "/" + ReplaceAllDoubleBackslashesWithSlashes(path2);

            // Everything before the first "//" is kept as the protocol, such as "http:". Without
            // any "//", IndexOf returns -1 and Substring throws.
            var doubleSlashIndex = path.IndexOf("//", StringComparison.Ordinal);
            var protocol = path.Substring(0, doubleSlashIndex);

            // The host becomes the first segment, so it sits on the same stack as the path
            // segments.
            var relativePath = path.Substring(doubleSlashIndex + 2).Split("/".ToCharArray());

            var directoryStack = new Stack<string>();

            // Empty parts from doubled or trailing slashes are dropped. "." is kept as an ordinary
            // segment.
            var relativePartsWithoutEmptyParts = relativePath.Where(part => !string.IsNullOrEmpty(part));

            foreach (var part in relativePartsWithoutEmptyParts)
            {
                if (part == "..")
                {
                    if (directoryStack.Count > 0)
                    {
                        directoryStack.Pop();
                    }
                }
                else
                {
                    directoryStack.Push(part);
                }
            }

            var stringBuilder = new StringBuilder();

            // Pops from the top and inserts at the front, which restores the original order joined
            // by single slashes. A trailing slash is not kept.
            while (directoryStack.Count > 0)
            {
                stringBuilder.Insert(0, directoryStack.Pop());
                if (directoryStack.Count > 0)
                {
                    stringBuilder.Insert(0, "/");
                }
            }

            return $"{protocol}//{stringBuilder}";
        }

        public static string GetAbsoluteUriPath(string path1, string path2)
        {
            path1.Ensure(nameof(path1)).IsNotNullOrWhiteSpace();
            path2.Ensure(nameof(path2)).IsNotNullOrWhiteSpace();

            var pathUri = new Uri(path1);

            var absoluteUri = new Uri(pathUri, path2);
            return absoluteUri.AbsoluteUri;
        }

        public static bool IsAbsolutePath(string connectionPath)
        {
            // Also true for a local path such as C:\x, which Uri reads as a file URI.
            return Uri.TryCreate(connectionPath, UriKind.Absolute, out var _);
        }

        public static bool IsUrl(string uriValue)
        {
            // Requiring a host rejects absolute URIs with an empty host, such as a local drive
            // path.
            return Uri.TryCreate(uriValue, UriKind.Absolute, out var url) && !string.IsNullOrWhiteSpace(url.Host);
        }

        public static bool DoesContainProtocol(string str)
        {
            str.Ensure(nameof(str)).IsNotNull();

            // A case-sensitive substring test anywhere in the string, not only at its start.
            return str.Contains("http:") || str.Contains("https:");
        }

        public static string RemoveProtocol(string str)
        {
            str.Ensure(nameof(str)).IsNotNull();

            // Only lowercase forms are removed. "http:\\" in source is http: followed by a single
            // backslash.
            return str.Replace("http:\\", string.Empty).Replace("http://", string.Empty)
                .Replace("https:\\", string.Empty).Replace("https://", string.Empty);
        }

        public static string ReplaceAllDoubleBackslashesWithSlashes(string str)
        {
            str.Ensure(nameof(str)).IsNotNull();

            return str.Replace(@"\", "/");
        }

        public static string ReplaceAllSlashesWithDoubleBackslashes(string str)
        {
            str.Ensure(nameof(str)).IsNotNull();

            return str.Replace("/", @"\");
        }

        public static string NormalizeSlashes(string str)
        {
            str.Ensure(nameof(str)).IsNotNull();

            return NormalizeSlashesCountForSecuredProtocol(
                NormalizeSlashesCountForDefaultProtocol(ReplaceAllDoubleBackslashesWithSlashes(str)));
        }

        public static string Decode(string str)
        {
            // UrlDecode also turns "+" into a space.
            return HttpUtility.UrlDecode(str);
        }

        private static string NormalizeSlashesCountForDefaultProtocol(string str)
        {
            return str.Replace("http:/", "http://").Replace("http:///", "http://");
        }

        private static string NormalizeSlashesCountForSecuredProtocol(string str)
        {
            return str.Replace("https:/", "https://").Replace("https:///", "https://");
        }
    }
}
