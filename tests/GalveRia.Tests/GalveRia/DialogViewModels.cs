using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Common.ViewModelInfrastructure;
using Data;

namespace GalveRia.Tests.GalveRia
{
    /// <summary>
    /// 032's dialog view models as their constructors build them, less ViewModel's constructor,
    /// which reads Application.Current (Mono has no WPF assembly): ValidatableViewModel's error
    /// store is set as its initialiser sets it, then the fields the dialog's own constructor sets.
    /// Their properties, validators and methods then run as the program's own code.
    /// </summary>
    internal static class DialogViewModels
    {
        public static Type Type(string name) => typeof(DataModule).Assembly.GetType(name, true);

        public static object Create(string typeName, params (string Field, object Value)[] fields)
        {
            var type = Type(typeName);
            var viewModel = FormatterServices.GetUninitializedObject(type);
            typeof(ValidatableViewModel).GetField("_errors", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(viewModel, new ConcurrentDictionary<string, IEnumerable<string>>());
            foreach (var (field, value) in fields)
            {
                type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(viewModel, value);
            }

            return viewModel;
        }

        /// <summary>What the dialogs' constructors call last: every rule at once.</summary>
        public static void ValidateAll(object viewModel) => Invoke(viewModel, "ValidateAllAsync");

        public static void Set(object viewModel, string property, object value) =>
            viewModel.GetType().GetProperty(property).SetValue(viewModel, value);

        public static object Get(object viewModel, string property) =>
            viewModel.GetType().GetProperty(property).GetValue(viewModel);

        public static string[] Errors(object viewModel, string property) =>
            ((INotifyDataErrorInfo)viewModel).GetErrors(property)?.Cast<string>().ToArray() ?? new string[0];

        public static object Invoke(object target, string method, params object[] args)
        {
            var found = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length);
            return JoinedModules.Invoke(found, target, args);
        }
    }
}
