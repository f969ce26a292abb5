// Stand-in for the maker's updater program: a command that runs a parameterless method and can
// always execute.
using System;
using System.Windows.Input;

namespace ACMApplicationUpdater.Model
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
