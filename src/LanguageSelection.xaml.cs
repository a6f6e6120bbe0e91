/*
 * Window code-behind that builds its XAML-defined controls and binds them to a new
 * LanguageSelectionViewModel as data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValriVia
{
    /// <summary>
    /// LanguageSelection.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageSelection : Window
    {
        public LanguageSelection()
        {
            InitializeComponent();
            this.DataContext = new LanguageSelectionViewModel();
        }
    }
}
