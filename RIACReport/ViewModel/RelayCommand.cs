/*
 * Wraps a delegate as a WPF command that runs with the command parameter, and takes an optional
 * predicate that decides whether the command may run.
 */
using System;
using System.Windows.Input;

namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.ViewModel
{
	/// <summary>
	/// Команда для реализации пересылки параметров
	/// </summary>
	public class RelayCommand : ICommand
    {
        private Action<object> mExecute;     // Логика выполнения самой команды
        private Func<object, bool> mCanExecute;       // логика определения а можно ли выполнить команду

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF asks CanExecute
            // again whenever it requeries commands.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            mExecute = execute;
            mCanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
			// With no predicate, the command can always run.
			return mCanExecute?.Invoke(parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            //вызов действия
            mExecute(parameter);
        }
    }
}
