/*
 * Resolves a Telerik theme from the application's configured theme list and applies it to standard
 * WPF controls in a window. GetApplicationTheme matches the requested name against each configured
 * TypeName, falling back to the last configured entry. It then creates that type by reflection
 * from the Telerik.Windows.Controls assembly. SetThemeForMsControls sets that theme on each listed
 * control type found among the window's children.
 */
namespace Common.Helpers
{
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using Common.CustomConfiguration;

    using Telerik.Windows.Controls;

    public static class ThemeHelper
    {
        public static Theme GetApplicationTheme(string themeName)
        {
            // The name must be a full type name, because it is compared with TypeName and passed
            // to CreateInstance. SingleOrDefault throws if two entries share a type name, and an
            // empty theme list makes Last throw.
            var themeConfiguration =
                CustomApplicationSettings.Themes.Cast<ThemeElement>().SingleOrDefault(x => x.TypeName == themeName)
                ?? CustomApplicationSettings.Themes.Cast<ThemeElement>().Last();

            var assembly = Assembly.Load("Telerik.Windows.Controls, Culture=\"\"");
            // CreateInstance returns null when no type of that name exists in the assembly, and
            // the cast lets that null through.
            return (Theme)assembly.CreateInstance(themeConfiguration.TypeName);
        }

        public static void SetThemeForMsControls(DependencyObject window, string themeName)
        {
            var theme = GetApplicationTheme(themeName);
            SetThemeForMsControls(window, theme);
        }

        public static void SetThemeForMsControls(DependencyObject window, Theme theme)
        {
            // Only controls found in the window at call time are themed. Controls added later, and
            // control types not listed here, keep their current theme.
            window.ChildrenOfType<Button>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<ScrollViewer>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<CheckBox>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<TextBox>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<RadioButton>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<ListBox>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<PasswordBox>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<RepeatButton>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
            window.ChildrenOfType<ToolTip>().ToList().ForEach(child => StyleManager.SetTheme(child, theme));
        }
    }
}
