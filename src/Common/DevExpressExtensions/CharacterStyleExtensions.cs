/*
 * Copies character formatting from one DevExpress character property set to another, with three
 * ways in: into a CharacterStyleClone, into a new style made in a given document, or onto an
 * existing style. Each way ends in CopyCharacterProperties, which resets the target and then
 * assigns a fixed list of properties from the source. The font name is not copied as is: it is
 * chosen as the most frequent value among the source's five font-name properties.
 */
using System.Linq;
using Common.Extensions;
using Common.Styles;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.API.Native.Implementation;

namespace Common.DevExpressExtensions
{
    /// <summary>
    /// Функции расширения для CharacterStyle.
    /// </summary>
    public static class CharacterStyleExtensions
    {
        /// <summary>
        /// Возвращает копию настроек стиля символа.
        /// </summary>
        /// <param name="characterStyle">Стиль.</param>
        /// <returns>Стиль символа.</returns>
        public static CharacterStyleClone ToCharacterStyleClone(this CharacterStyle characterStyle)
        {
            // The clone is filled by the same CopyProperties used for document styles, so it gets
            // the name, the Primary flag and the character properties.
            var characterStyleClone = new CharacterStyleClone();
            CopyProperties(characterStyleClone, characterStyle);

            return characterStyleClone;
        }

        /// <summary>
        /// Клонирует существующий стиль символа в текущий документ.
        /// </summary>
        /// <param name="characterStyle">Клонируемый стиль символа.</param>
        /// <param name="document">Текущий документ.</param>
        /// <returns>Стиль символа.</returns>
        public static CharacterStyle Clone(this CharacterStyle characterStyle, Document document)
        {
            // The new style comes from the target document's CharacterStyles collection, then
            // takes the source's name and properties; nothing more is done with it here before it
            // is returned.
            var clonedCharacterStyle = document.CharacterStyles.CreateNew();
            CopyProperties(clonedCharacterStyle, characterStyle);

            return clonedCharacterStyle;
        }

        /// <summary>
        /// Копирует свойства существующего стиля символа.
        /// </summary>
        /// <param name="destCharacterStyle">Копия стиля символа.</param>
        /// <param name="sourceCharacterStyle">Копируемый стиль символа.</param>
        public static void CopyProperties(this CharacterStyle destCharacterStyle, CharacterStyle sourceCharacterStyle)
        {
            // Name and Primary exist only on styles, so they are copied here; the rest goes
            // through CopyCharacterProperties, which accepts any CharacterPropertiesBase.
            destCharacterStyle.Name = sourceCharacterStyle.Name;
            destCharacterStyle.Primary = sourceCharacterStyle.Primary;

            CopyCharacterProperties(destCharacterStyle, sourceCharacterStyle);
        }

        /// <summary>
        /// Копирует свойства символа.
        /// </summary>
        /// <param name="destCharacterProperties">Свойства символа.</param>
        /// <param name="sourceCharacterProperties">Копируемые свойства символа.</param>
        public static void CopyCharacterProperties(this CharacterPropertiesBase destCharacterProperties,
            CharacterPropertiesBase sourceCharacterProperties)
        {
            // A Reset clears earlier values, so after the copy the target holds only what the
            // assignments below set. Objects of type NativeDefaultCharacterProperties skip the
            // reset and only receive those assignments.
            if (!(destCharacterProperties is NativeDefaultCharacterProperties))
            {
                destCharacterProperties.Reset();
            }

            destCharacterProperties.AllCaps = sourceCharacterProperties.AllCaps;
            destCharacterProperties.BackColor = sourceCharacterProperties.BackColor;
            destCharacterProperties.Bold = sourceCharacterProperties.Bold;
            // The font name goes through a helper instead of a plain assignment, so the target
            // gets the dominant name across all the source's font-name properties.
            destCharacterProperties.CopyFontNameProperty(sourceCharacterProperties);
            destCharacterProperties.FontSize = sourceCharacterProperties.FontSize;
            destCharacterProperties.ForeColor = sourceCharacterProperties.ForeColor;
            destCharacterProperties.Hidden = sourceCharacterProperties.Hidden;
            destCharacterProperties.HighlightColor = sourceCharacterProperties.HighlightColor;
            destCharacterProperties.Italic = sourceCharacterProperties.Italic;
            destCharacterProperties.KerningThreshold = sourceCharacterProperties.KerningThreshold;
            destCharacterProperties.Language = sourceCharacterProperties.Language;
            destCharacterProperties.NoProof = sourceCharacterProperties.NoProof;
            destCharacterProperties.Position = sourceCharacterProperties.Position;
            destCharacterProperties.Scale = sourceCharacterProperties.Scale;
            destCharacterProperties.SmallCaps = sourceCharacterProperties.SmallCaps;
            destCharacterProperties.SnapToGrid = sourceCharacterProperties.SnapToGrid;
            destCharacterProperties.Spacing = sourceCharacterProperties.Spacing;
            destCharacterProperties.Strikeout = sourceCharacterProperties.Strikeout;
            destCharacterProperties.Subscript = sourceCharacterProperties.Subscript;
            destCharacterProperties.Superscript = sourceCharacterProperties.Superscript;
            destCharacterProperties.Underline = sourceCharacterProperties.Underline;
            destCharacterProperties.UnderlineColor = sourceCharacterProperties.UnderlineColor;
        }

        /// <summary>
        /// Копирует свойство FontName символа.
        /// </summary>
        /// <param name="destCharacterProperties">Принимающие свойства символа.</param>
        /// <param name="sourceCharacterProperties">Источник свойств символа.</param>
        static void CopyFontNameProperty(this CharacterPropertiesBase destCharacterProperties,
            CharacterPropertiesBase sourceCharacterProperties)
        {
            var characterPropertiesFontName = GetFontName(sourceCharacterProperties);
            // When the target already has that name, it is left untouched and nothing is assigned.
            if (destCharacterProperties.FontName == characterPropertiesFontName)
            {
                return;
            }

            destCharacterProperties.FontName = characterPropertiesFontName;
        }

        // Возвращает имя шрифта, из собранных всех возможных имен свойств FontName:
        // value.FontName, value.FontNameAscii, value.FontNameComplexScript, value.FontNameEastAsia, value.FontNameHighAnsi.
        // ----------------------------------------------------------------------------------------------------------------------------------
        // При считывании с документа равнозначного свойства могут отличается,
        // в таком случае приоритет имеет наиболее часто встречающееся значение.
        static string GetFontName(CharacterPropertiesBase characterProperties)
        {
            // The five font-name properties are gathered in a fixed order, starting with FontName,
            // and null or empty values are dropped.
            var characterPropertyFontNames = new[]
                { characterProperties.FontName, characterProperties.FontNameAscii,
                characterProperties.FontNameComplexScript, characterProperties.FontNameEastAsia, characterProperties.FontNameHighAnsi }.Where(
                fn => !string.IsNullOrEmpty(fn)).ToList();

            if (!characterPropertyFontNames.IsEmpty())
            {
                // GroupBy keeps groups in first-seen order and OrderByDescending is stable, so on
                // a tie the name met first wins. Example: Arial, Times, Times, null, Arial gives
                // Arial 2 and Times 2, so the result is Arial. With null, Calibri, Calibri,
                // SimSun, Calibri wins with 2.
                return characterPropertyFontNames.GroupBy(fn => fn).OrderByDescending(g => g.Count()).First().Key;
            }

            // Reached only when all five names are null or empty, so the result is FontName
            // itself, either null or empty.
            return characterProperties.FontName;
        }
    }
}
