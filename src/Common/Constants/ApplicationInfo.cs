/*
 * Exposes the application name from resources and the running WPF application's assembly version;
 * both are read once when the class is first used, and Version is empty when Application.Current
 * is null.
 */
using System;
using System.Windows;
using Common.Properties;
using JetBrains.Annotations;

namespace Common.Constants
{
    [PublicAPI]
    public static class ApplicationInfo
    {
        public static string Name { get; } = Resources.ApplicationName;

        public static string Version { get; } = Application.Current?.GetType().Assembly.GetName().Version.ToString() ?? string.Empty;
    }
}
