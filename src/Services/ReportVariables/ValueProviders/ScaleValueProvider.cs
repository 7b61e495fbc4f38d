/*
 * Maps a scale to its display text. Known scale values pick the matching header text from the
 * document's table settings, and any other value falls back to the scale's own short description.
 */
using Data;
using EnsureThat;

namespace Services.ReportVariables.ValueProviders
{
    internal sealed class ScaleValueProvider : IScaleValueProvider
    {
        public string GetScaleValue(IScale scale, IRatDocument document)
        {
            Ensure.That(scale, "scale").IsNotNull();
            Ensure.That(document, "document").IsNotNull();

            // For example, value 6 returns HeaderTextMillionsString, while a value such as 1 or 15
            // has no case and returns ShortDescription.
            switch (scale.Value)
            {
                case -2:
                    return document.TableSettings.HeaderTextHundredthOrPercentageString;
                case 0:
                    return document.TableSettings.HeaderTextAbsoluteString;
                case 3:
                    return document.TableSettings.HeaderTextThousandsString;
                case 6:
                    return document.TableSettings.HeaderTextMillionsString;
                case 9:
                    return document.TableSettings.HeaderTextShortScaleBillionsString;
                case 12:
                    return document.TableSettings.HeaderTextShortScaleTrillionsString;
                default:
                    return scale.ShortDescription;
            }
        }
    }
}
