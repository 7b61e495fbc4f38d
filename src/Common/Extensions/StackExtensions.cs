namespace Common.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class StackExtensions
    {
        public static T PrePeek<T>(this Stack<T> stack)
        {
            if (!stack.IsNotEmpty())
            {
                throw new InvalidOperationException("Stack is empty");
            }

            // Stack enumeration starts at the top, so Skip(1) gives the item just below it. With a
            // single item, the top itself is returned.
            if (stack.Count != 1)
            {
                return stack.Skip(1).First();
            }

            return stack.Peek();
        }

        public static T Remove<T>(this Stack<T> stack, Func<T, bool> predicate)
        {
            var item = default(T);
            var stashedItems = new List<T>();
            while (stack.Count != 0)
            {
                // Pops from the top until the first match. Only that one item is removed; with no
                // match, every item is popped and restored, and default(T) is returned.
                var currentStackPoped = stack.Pop();
                if (predicate(currentStackPoped))
                {
                    item = currentStackPoped;
                    break;
                }

                stashedItems.Add(currentStackPoped);
            }

            // The stash holds items top-first, so pushing it in reverse restores the order. For A
            // (top), B, C with C removed, A and B are stashed, then B and then A are pushed back.
            foreach (var stashedItem in Enumerable.Reverse(stashedItems))
            {
                stack.Push(stashedItem);
            }

            return item;
        }
    }
}
