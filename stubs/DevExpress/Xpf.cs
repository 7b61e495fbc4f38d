// Stands in for DevExpress's WPF controls (DevExpress.Xpf.RichEdit, .Core, .Bars, .Ribbon,
// .SpellChecker, .Printing, .Editors, DevExpress.Mvvm.UI.Interactivity): plain WPF classes with the
// properties, events and commands the parts and their XAML use. The editor control holds a document
// server and raises its events when told; it draws nothing and lays nothing out.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/core", "DevExpress.Xpf.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/mvvm", "DevExpress.Mvvm.UI.Interactivity")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/spellchecker", "DevExpress.Xpf.SpellChecker")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/richedit", "DevExpress.Xpf.RichEdit")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/bars", "DevExpress.Xpf.Bars")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/ribbon", "DevExpress.Xpf.Ribbon")]

namespace DevExpress.Xpf.Core
{
    public enum ControlBoxButtons { None = 0, Close = 1, Minimize = 2, Maximize = 4, All = 7 }

    /// <summary>A window of the suite: a plain WPF window with the suite's extra properties.</summary>
    public class ThemedWindow : Window
    {
        public ControlBoxButtons ControlBoxButtonSet { get; set; } = ControlBoxButtons.All;
    }

    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetThemeName(DependencyObject obj) => (string)obj.GetValue(ThemeNameProperty);
        public static void SetThemeName(DependencyObject obj, string value) => obj.SetValue(ThemeNameProperty, value);
    }

    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName { get; set; }
        public static bool UseDefaultSvgImages { get; set; }
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>A behavior attached to an element through Interaction.Behaviors.</summary>
    public abstract class Behavior : Freezable
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject obj)
        {
            AssociatedObject = obj;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    /// <summary>The behaviors of one element; each one added is attached to it.</summary>
    public class BehaviorCollection : FreezableCollection<Behavior>
    {
        internal DependencyObject Owner { get; set; }
    }

    public static class Interaction
    {
        public static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("BehaviorsInternal", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection { Owner = obj };
                ((System.Collections.Specialized.INotifyCollectionChanged)behaviors).CollectionChanged += (s, e) =>
                {
                    if (e.NewItems != null)
                        foreach (Behavior behavior in e.NewItems)
                            behavior.Attach(obj);
                };
                obj.SetValue(BehaviorsProperty, behaviors);
            }

            return behaviors;
        }
    }
}

namespace DevExpress.Xpf.SpellChecker
{
    /// <summary>The spell checker behavior of a rich edit control; it holds the dictionaries added to it.</summary>
    public class RichEditSpellChecker : DevExpress.Mvvm.UI.Interactivity.Behavior
    {
        public static readonly DependencyProperty CheckAsYouTypeProperty =
            DependencyProperty.Register(nameof(CheckAsYouType), typeof(bool), typeof(RichEditSpellChecker));

        /// <summary>Nothing is spell-checked here; the setting is kept.</summary>
        public bool CheckAsYouType
        {
            get => (bool)GetValue(CheckAsYouTypeProperty);
            set => SetValue(CheckAsYouTypeProperty, value);
        }

        public List<DevExpress.XtraSpellChecker.ISpellCheckerDictionary> Dictionaries { get; } = new List<DevExpress.XtraSpellChecker.ISpellCheckerDictionary>();
        public System.Globalization.CultureInfo Culture { get; set; }
    }
}
