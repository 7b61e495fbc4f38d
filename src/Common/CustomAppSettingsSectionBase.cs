/*
 * Gives each settings class T one shared instance, loaded by Configuration.Load on the first read
 * of Current and reused after that.
 */
using System;

using SimpleConfig;

namespace Common
{
    public abstract class CustomAppSettingsSectionBase<T>
    {
        private static readonly Lazy<T> Instance =
            new Lazy<T>(() => Configuration.Load<T>(exeConfigurationFileMap: null));

        public static T Current
        {
            get
            {
                return Instance.Value;
            }
        }
    }
}
