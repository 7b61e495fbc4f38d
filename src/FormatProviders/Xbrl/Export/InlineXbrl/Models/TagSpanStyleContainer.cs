/*
 * Bundles an optional class name, an optional run style and an optional delegate that builds a
 * style string from a run style and a string. Create sets only the class name, and Empty shares a
 * single instance with none of the options set.
 */
using System;
using Common.Extensions;
using EnsureThat;
using SuccincT.Options;

namespace FormatProviders.Xbrl.Export.InlineXbrl.Models
{
    internal sealed class TagSpanStyleContainer
    {
        public static TagSpanStyleContainer Create(string className)
        {
            return new TagSpanStyleContainer(className, Option<TextRunStyleContainer>.None(),
                Option<Func<TextRunStyleContainer, string, string>>.None());
        }

        public static TagSpanStyleContainer Empty { get; } = new TagSpanStyleContainer(string.Empty,
            Option<TextRunStyleContainer>.None(), Option<Func<TextRunStyleContainer, string, string>>.None());

        /// <summary>
        /// Initializes a new instance of the <see cref="TagSpanStyleContainer"/> class.
        /// </summary>
        /// <param name="className">The name of the class.</param>
        /// <param name="styleContainer">The run style.</param>
        /// <param name="getStyle">The delegate used to produce the style.</param>
        public TagSpanStyleContainer(string className, Option<TextRunStyleContainer> styleContainer,
            Option<Func<TextRunStyleContainer, string, string>> getStyle)
        {
            // Only the two options are checked; className is passed to AsStringOption without a
            // check.
            Ensure.That(styleContainer, nameof(styleContainer)).IsNotNull();
            Ensure.That(getStyle, nameof(getStyle)).IsNotNull();

            ClassName = className.AsStringOption();
            StyleContainer = styleContainer;
            GetStyle = getStyle;
        }

        public Option<string> ClassName { get; }

        public Option<TextRunStyleContainer> StyleContainer { get; }

        public Option<Func<TextRunStyleContainer, string, string>> GetStyle { get; }
    }
}
