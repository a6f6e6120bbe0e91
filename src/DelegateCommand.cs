using System;
using System.Windows.Input;

namespace QuasaRex
{
    /// <summary>
    /// A command that always can execute and runs ExecuteAction with the command parameter.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action<object> ExecuteAction { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteAction(parameter);
        }
    }
}
