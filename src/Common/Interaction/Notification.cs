/*
 * A Prism notification whose Content is exposed as type T; each read casts the stored object.
 */
using Prism.Interactivity.InteractionRequest;

namespace Common.Interaction
{
    public sealed class Notification<T> : Notification
    {
        public new T Content
        {
            get => (T)base.Content;
            set => base.Content = value;
        }
    }
}
