/*
 * Typed versions of Prism's Confirmation. Create fills in the title and content. The new Content
 * property hides the base object property and casts on every read, so a stored value of another
 * type throws.
 */
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    public static class ConfirmationEx
    {
        public static Confirmation<T> Create<T>(string title, T content)
        {
            return new Confirmation<T>
            {
                Title = title,
                Content = content
            };
        }
    }

    public sealed class Confirmation<T> : Confirmation
    {
        public new T Content
        {
            get => (T)base.Content;
            set => base.Content = value;
        }
    }
}
