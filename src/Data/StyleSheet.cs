/*
 * Takes a snapshot of a rich-edit document's default character, paragraph and table properties and
 * its non-deleted named styles, keyed by name, and copies them into other documents. Apply only
 * adds the styles the target lacks, and leaves its defaults and existing styles alone. Synchronize
 * also overwrites the target's defaults and the properties of styles that share a name with the
 * snapshot. It can first delete target styles the snapshot lacks, and can keep the target's own
 * colours. Both methods do their work inside one ChangeStylesInEfficientWay callback. Both finish
 * with RestoreStyleLinks, which must run after every style kind has been added because it resolves
 * links by name among the target's styles.
 */
using Common.DevExpressExtensions;
using DevExpress.XtraRichEdit.API.Native;
using System.Collections.Generic;
using System.Linq;

namespace Data
{
    public sealed class StyleSheet
    {
        /// <summary>
        /// Source defaults, read only by the Synchronize path, which copies them onto the target
        /// document's defaults.
        /// </summary>
        private readonly CharacterPropertiesBase _defaultCharacterProperties;

        private readonly ParagraphPropertiesBase _defaultParagraphProperties;

        private readonly TablePropertiesBase _defaultTableProperties;

        /// <summary>
        /// Holds only styles not marked deleted; ToDictionary throws ArgumentException if two of
        /// them share a name.
        /// </summary>
        private readonly IDictionary<string, CharacterStyle> _characterStylesByName;

        private readonly IDictionary<string, ParagraphStyle> _paragraphStylesByName;

        /// <summary>
        /// The constructor throws KeyNotFoundException if the source has no non-deleted paragraph
        /// style named "Normal".
        /// </summary>
        private readonly ParagraphStyle _defaultParagraphStyle;

        private readonly IDictionary<string, TableStyle> _tableStylesByName;

        /// <summary>
        /// Set at the start of each Synchronize call and read by KeepingTargetColors; Apply never
        /// reads or resets it.
        /// </summary>
        private bool _keepsTargetColors;

        public StyleSheet(Document document)
        {
            _defaultCharacterProperties = document.DefaultCharacterProperties;
            _defaultParagraphProperties = document.DefaultParagraphProperties;
            _defaultTableProperties = document.DefaultTableProperties;
            _characterStylesByName = document.CharacterStyles
                .Where(cs => !cs.IsDeleted)
                .ToDictionary(cs => cs.Name);
            _paragraphStylesByName = document.ParagraphStyles
                .Where(ps => !ps.IsDeleted)
                .ToDictionary(ps => ps.Name);
            _defaultParagraphStyle = _paragraphStylesByName["Normal"];
            _tableStylesByName = document.TableStyles
                .Where(ts => !ts.IsDeleted)
                .ToDictionary(ts => ts.Name);
        }

        /// <summary>
        /// Adds, by name, only the styles missing from the target, one kind after another, then
        /// fixes their links.
        /// </summary>
        public void Apply(Document document)
        {
            document.ChangeStylesInEfficientWay(d =>
            {
                ApplyCharacterStyles(d);
                ApplyParagraphStyles(d);
                ApplyTableStyles(d);
                
                // we work with copies of styles and not original styles hence we need to rebuild links among them because
                // each style has links to his parent stored in document which we are cloning
                RestoreStyleLinks(d);
            });
        }

        /// <summary>
        /// Unlike Apply, this also overwrites the defaults and the properties of styles that
        /// already exist in the target. With color false, the target's existing styles keep their
        /// own colours.
        /// </summary>
        public void Synchronize(Document document, bool shouldRemoveStylesNotPresentInStylesheet = false, bool color = true)
        {
            // The flag is inverted here, so the default color = true makes copies overwrite
            // colours, and color = false keeps the target's.
            _keepsTargetColors = !color;
            document.ChangeStylesInEfficientWay(d =>
            {
                // Defaults are copied straight, not through KeepingTargetColors, so the default
                // colours are overwritten even when color is false.
                SynchronizeDefaultCharacterProperties(d);
                SynchronizeDefaultParagraphProperties(d);
                SynchronizeDefaultTableProperties(d);

                // Each kind first deletes unmatched target styles (when asked), then adds or
                // updates the snapshot's styles.
                SynchronizeCharacterStyles(d, shouldRemoveStylesNotPresentInStylesheet);
                SynchronizeParagraphStyles(d, shouldRemoveStylesNotPresentInStylesheet);
                SynchronizeTableStyles(d, shouldRemoveStylesNotPresentInStylesheet);

                // see comment in Apply
                RestoreStyleLinks(d);
            });
        }

        private void ApplyCharacterStyles(Document document)
        {
            foreach (var characterStyle in _characterStylesByName.Values)
            {
                // The target's indexer is expected to return null for an unknown name; only those
                // names get a clone.
                if (document.CharacterStyles[characterStyle.Name] == null)
                {
                    AddClonedStyle(document, characterStyle);
                }
            }
        }

        /// <summary>
        /// One overload per style kind; the clone is made for the target, and its links are set
        /// afterwards by RestoreStyleLinks.
        /// </summary>
        private static void AddClonedStyle(Document document, CharacterStyle characterStyle)
        {
            document.CharacterStyles.Add(characterStyle.Clone(document));
        }

        private void ApplyParagraphStyles(Document document)
        {
            foreach (var paragraphStyle in _paragraphStylesByName.Values)
            {
                if (document.ParagraphStyles[paragraphStyle.Name] == null)
                {
                    AddClonedStyle(document, paragraphStyle);
                }
            }
        }

        private static void AddClonedStyle(Document document, ParagraphStyle paragraphStyle)
        {
            document.ParagraphStyles.Add(paragraphStyle.Clone(document));
        }

        private void ApplyTableStyles(Document document)
        {
            foreach (var tableStyle in _tableStylesByName.Values)
            {
                if (document.TableStyles[tableStyle.Name] == null)
                {
                    AddClonedStyle(document, tableStyle);
                }
            }
        }

        private static void AddClonedStyle(Document document, TableStyle tableStyle)
        {
            document.TableStyles.Add(tableStyle.Clone(document));
        }

        /// <summary>
        /// The name maps are built after all additions, so every snapshot style has an entry; both
        /// maps are passed on because linked styles cross between the character and paragraph
        /// kinds.
        /// </summary>
        private void RestoreStyleLinks(Document document)
        {
            var documentCharacterStylesByName = document.CharacterStyles.ToDictionary(cs => cs.Name);
            var documentParagraphStylesByName = document.ParagraphStyles.ToDictionary(ps => ps.Name);

            RestoreCharacterStyleLinks(documentCharacterStylesByName, documentParagraphStylesByName);
            RestoreParagraphStyleLinks(documentCharacterStylesByName, documentParagraphStylesByName);
            RestoreTableStyleLinks(document);
        }

        /// <summary>
        /// Only links that are still null in the target are set, so links already present there are
        /// kept; a lookup throws KeyNotFoundException if the target has no style of the referenced
        /// name.
        /// </summary>
        private void RestoreCharacterStyleLinks(
            IDictionary<string, CharacterStyle> documentCharacterStylesByName,
            IDictionary<string, ParagraphStyle> documentParagraphStylesByName)
        {
            foreach (var characterStyle in _characterStylesByName.Values)
            {
                var documentCharacterStyle = documentCharacterStylesByName[characterStyle.Name];

                if (documentCharacterStyle.LinkedStyle == null && characterStyle.LinkedStyle != null)
                {
                    // A character style's linked style is a paragraph style, so it is looked up in
                    // the paragraph map.
                    documentCharacterStyle.LinkedStyle = documentParagraphStylesByName[characterStyle.LinkedStyle.Name];
                }
                if (documentCharacterStyle.Parent == null && characterStyle.Parent != null)
                {
                    documentCharacterStyle.Parent = documentCharacterStylesByName[characterStyle.Parent.Name];
                }
            }
        }

        /// <summary>
        /// Same rule as for character styles, plus NextStyle, which is looked up among paragraph
        /// styles.
        /// </summary>
        private void RestoreParagraphStyleLinks(
            IDictionary<string, CharacterStyle> documentCharacterStylesByName,
            IDictionary<string, ParagraphStyle> documentParagraphStylesByName)
        {
            foreach (var paragraphStyle in _paragraphStylesByName.Values)
            {
                var documentParagraphStyle = documentParagraphStylesByName[paragraphStyle.Name];

                if (documentParagraphStyle.LinkedStyle == null && paragraphStyle.LinkedStyle != null)
                {
                    // A paragraph style's linked style is a character style, so it is looked up in
                    // the character map.
                    documentParagraphStyle.LinkedStyle = documentCharacterStylesByName[paragraphStyle.LinkedStyle.Name];
                }
                if (documentParagraphStyle.Parent == null && paragraphStyle.Parent != null)
                {
                    documentParagraphStyle.Parent = documentParagraphStylesByName[paragraphStyle.Parent.Name];
                }
                if (documentParagraphStyle.NextStyle == null && paragraphStyle.NextStyle != null)
                {
                    documentParagraphStyle.NextStyle = documentParagraphStylesByName[paragraphStyle.NextStyle.Name];
                }
            }
        }

        /// <summary>
        /// Table styles carry only a parent link, so this step needs just its own table-style map.
        /// </summary>
        private void RestoreTableStyleLinks(Document document)
        {
            var documentTableStylesByName = document.TableStyles.ToDictionary(ts => ts.Name);

            foreach (var tableStyle in _tableStylesByName.Values)
            {
                var documentTableStyle = documentTableStylesByName[tableStyle.Name];

                if (documentTableStyle.Parent == null && tableStyle.Parent != null)
                {
                    documentTableStyle.Parent = documentTableStylesByName[tableStyle.Parent.Name];
                }
            }
        }

        private void SynchronizeDefaultCharacterProperties(Document document)
        {
            document.DefaultCharacterProperties.CopyCharacterProperties(_defaultCharacterProperties);
        }

        private void SynchronizeDefaultParagraphProperties(Document document)
        {
            document.DefaultParagraphProperties.CopyParagraphProperties(_defaultParagraphProperties);
        }

        private void SynchronizeDefaultTableProperties(Document document)
        {
            document.DefaultTableProperties.CopyTableProperties(_defaultTableProperties);
        }

        /// <summary>
        /// ToList takes a copy first, so the Where filter runs over that copy while Delete changes
        /// the document's collection.
        /// </summary>
        private void SynchronizeCharacterStyles(Document document, bool shouldRemoveStylesNotPresentInStylesheet)
        {
            if (shouldRemoveStylesNotPresentInStylesheet)
            {
                var characterStylesToRemove = document.CharacterStyles
                    .ToList()
                    .Where(cs => !_characterStylesByName.ContainsKey(cs.Name));

                foreach (var characterStyle in characterStylesToRemove)
                {
                    document.CharacterStyles.Delete(characterStyle);
                }
            }

            foreach (var characterStyle in _characterStylesByName.Values)
            {
                var documentCharacterStyle = document.CharacterStyles[characterStyle.Name];

                if (documentCharacterStyle == null)
                {
                    AddClonedStyle(document, characterStyle);
                }
                else
                {
                    // A style present in both gets the snapshot's properties, with target colours
                    // restored when the flag asks for it.
                    KeepingTargetColors(documentCharacterStyle, () => documentCharacterStyle.CopyProperties(characterStyle));
                }
            }
        }

        private void SynchronizeParagraphStyles(Document document, bool shouldRemoveStylesNotPresentInStylesheet)
        {
            // "Normal" is updated before any removal, and the target is expected to have a style
            // of that name. Because the snapshot always holds "Normal", the removal step never
            // deletes it.
            var normalStyle = document.ParagraphStyles["Normal"];
            KeepingTargetColors(normalStyle, () => normalStyle.CopyProperties(_defaultParagraphStyle));

            if (shouldRemoveStylesNotPresentInStylesheet)
            {
                var paragraphStylesToRemove = document.ParagraphStyles
                    .ToList()
                    .Where(cs => !_paragraphStylesByName.ContainsKey(cs.Name));

                foreach (var paragraphStyle in paragraphStylesToRemove)
                {
                    document.ParagraphStyles.Delete(paragraphStyle);
                }
            }

            foreach (var paragraphStyle in _paragraphStylesByName.Values)
            {
                var documentParagraphStyle = document.ParagraphStyles[paragraphStyle.Name];

                if (documentParagraphStyle == null)
                {
                    AddClonedStyle(document, paragraphStyle);
                }
                else
                {
                    KeepingTargetColors(documentParagraphStyle, () => documentParagraphStyle.CopyProperties(paragraphStyle));
                }
            }
        }

        private void SynchronizeTableStyles(Document document, bool shouldRemoveStylesNotPresentInStylesheet)
        {
            if (shouldRemoveStylesNotPresentInStylesheet)
            {
                var tableStylesToRemove = document.TableStyles
                    .ToList()
                    .Where(cs => !_tableStylesByName.ContainsKey(cs.Name));

                foreach (var tableStyle in tableStylesToRemove)
                {
                    if (tableStyle.IsDeleted)
                    {
                        document.TableStyles.Delete(tableStyle);
                    }
                }
            }

            // Same add-or-update rule as character styles.
            foreach (var tableStyle in _tableStylesByName.Values)
            {
                var documentTableStyle = document.TableStyles[tableStyle.Name];

                if (documentTableStyle == null)
                {
                    AddClonedStyle(document, tableStyle);
                }
                else
                {
                    KeepingTargetColors(documentTableStyle, () => documentTableStyle.CopyProperties(tableStyle));
                }
            }
        }

        /// <summary>
        /// Copies a style's properties and, when the target keeps its colours, puts its text
        /// colours (and a paragraph style's shading) back afterwards.
        /// </summary>
        private void KeepingTargetColors(CharacterPropertiesBase target, System.Action copy)
        {
            // With the flag off this is a plain copy.
            if (!_keepsTargetColors)
            {
                copy();
                return;
            }

            // Saves the four text colours before the copy and writes them back after it. For
            // example, a target with red ForeColor synchronised from a blue source stays red.
            var foreColor = target.ForeColor;
            var backColor = target.BackColor;
            var highlightColor = target.HighlightColor;
            var underlineColor = target.UnderlineColor;
            // The as-cast gives null for non-paragraph targets, and the write-back below only runs
            // when the target is a paragraph-properties object.
            var paragraphBackColor = (target as ParagraphPropertiesBase)?.BackColor;
            copy();
            target.ForeColor = foreColor;
            target.BackColor = backColor;
            target.HighlightColor = highlightColor;
            target.UnderlineColor = underlineColor;
            if (target is ParagraphPropertiesBase paragraphProperties)
            {
                paragraphProperties.BackColor = paragraphBackColor;
            }
        }
    }
}
