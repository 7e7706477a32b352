using System;
using System.Windows;
using DevBMSStudio.Properties;
using DevBMSStudio.Views;

namespace DevBMSStudio
{
    public partial class App : Application
    {
        /// <summary>
        /// 当前语言：en、zh
        /// </summary>
        public static string Language = Settings.Default.Language;

        /// <summary>
        /// Merges the resource dictionary of the current language.
        /// </summary>
        public static void UpdateLanguage()
        {
            Current.Resources.MergedDictionaries.Clear();
            Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri($"pack://application:,,,/DevBMSStudio;component/src/Languages/{Language}.xaml") });
        }

        public static void SaveLanguage()
        {
            Settings.Default.Language = Language;
            Settings.Default.Save();
        }

        /// <summary>
        /// The first argument, when given, is the language (AlterLanguageCommand restarts with it).
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                Language = e.Args[0];
            }
            UpdateLanguage();
            new BMSMainWindow().Show();
        }
    }
}
