/*
 * Appends items to a StringBuilder with a separator between them, like string.Join but without
 * building an intermediate string. The three overloads share one loop: the first item is written
 * bare, and every later item is preceded by the separator. Null items still get their separator
 * but write nothing, so a, null, b with ", " gives "a, , b". The generic overloads hand each item
 * to a callback that writes it. The last one also passes one fixed argument to every call, and
 * each returns the same buffer for chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Common.Extensions
{
    public static class StringBuilderExtension
    {
        public static StringBuilder AppendJoin(
            this StringBuilder buffer,
            string separator,
            IEnumerable<string> values)
        {
            using (var e = values.GetEnumerator())
            {
                // Empty input leaves the buffer unchanged, not even adding a separator.
                if (!e.MoveNext())
                {
                    return buffer;
                }

                if (e.Current != null)
                {
                    buffer.Append(e.Current);
                }

                // The separator goes before each item after the first, so n items get n - 1
                // separators.
                while (e.MoveNext())
                {
                    buffer.Append(separator);
                    if (e.Current != null)
                    {
                        buffer.Append(e.Current);
                    }
                }

                return buffer;
            }
        }

        public static StringBuilder AppendJoin<T>(
            this StringBuilder buffer,
            string separator,
            IEnumerable<T> values,
            Action<StringBuilder, T> appendValue)
        {
            using (var e = values.GetEnumerator())
            {
                if (!e.MoveNext())
                {
                    return buffer;
                }

                // This null test only ever skips reference or nullable items, because a
                // non-nullable value type is never null.
                if (e.Current != null)
                {
                    appendValue(buffer, e.Current);
                }

                while (e.MoveNext())
                {
                    buffer.Append(separator);
                    if (e.Current != null)
                    {
                        appendValue(buffer, e.Current);
                    }
                }

                return buffer;
            }
        }

        public static StringBuilder AppendJoin<T1, T2>(
            this StringBuilder buffer,
            string separator,
            IEnumerable<T1> values,
            T2 arg,
            Action<StringBuilder, T1, T2> appendValue)
        {
            using (var e = values.GetEnumerator())
            {
                // The same first-item and separator rules as above apply; only the callback's
                // extra argument differs.
                if (!e.MoveNext())
                {
                    return buffer;
                }

                if (e.Current != null)
                {
                    appendValue(buffer, e.Current, arg);
                }

                while (e.MoveNext())
                {
                    buffer.Append(separator);
                    if (e.Current != null)
                    {
                        appendValue(buffer, e.Current, arg);
                    }
                }

                return buffer;
            }
        }
    }
}
