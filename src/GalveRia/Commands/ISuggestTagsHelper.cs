/*
 * Contract for searching the primary tags pane for a given text.
 */
namespace GalveRia.Commands;

public interface ISuggestTagsHelper
{
    void FindTextInPrimaryTagsPane(string text);
}
