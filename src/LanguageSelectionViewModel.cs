using QuasaRex;
using System;
using System.Windows;

namespace ValriVia
{
    /// <summary>
    /// The language chosen at start; confirming it loads that language's messages and opens the
    /// main window.
    /// </summary>
    public class LanguageSelectionViewModel : NotificationObject
    {
        public Array Languages
        {
            get
            {
                return Enum.GetValues(typeof(LanguageOption));
            }
        }

        private LanguageOption selectedLanguage;
        public LanguageOption SelectedLanguage
        {
            get
            {
                return selectedLanguage;
            }
            set
            {
                if (selectedLanguage == value) return;
                selectedLanguage = value;
                this.RaisePropertyChanged("SelectedLanguage");
            }
        }

        public DelegateCommand ConfirmCommand { get; set; }

        public LanguageSelectionViewModel()
        {
            ConfirmCommand = new DelegateCommand();
            ConfirmCommand.ExecuteAction = Confirm;
        }

        /// <summary>
        /// The parameter is the language window, which closes once MainWindow is shown.
        /// </summary>
        private void Confirm(object parameter)
        {
            ResourceDictionary language = new ResourceDictionary();
            language.Source = new Uri("pack://application:,,,/Languages/" + SelectedLanguage + ".xaml");
            Application.Current.Resources.MergedDictionaries.Add(language);
            new MainWindow().Show();
            Window window = parameter as Window;
            window.Close();
        }
    }
}
