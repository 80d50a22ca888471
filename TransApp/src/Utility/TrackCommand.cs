using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using TransApp.Base;

namespace TransApp.Utility
{
    /// <summary>
    /// A command owned by a view model: the views may run it while its own condition, if any, holds,
    /// busy or not (a web page's Navigated command is what ends its owner's busy state); a change of
    /// the owner's IsBusy is told as a change of CanExecute. Code that calls Execute runs it
    /// regardless. An asynchronous action runs without being awaited; its failure is logged.
    /// </summary>
    public class TrackCommand : ICommand
    {
        readonly BaseViewModel owner;
        readonly Func<object, Task> execute;
        readonly Func<bool> canExecute;

        public event EventHandler CanExecuteChanged;

        public TrackCommand(BaseViewModel owner, Action execute, Func<bool> canExecute = null)
            : this(owner, parameter => { execute(); return Task.CompletedTask; }, canExecute)
        {
        }

        public TrackCommand(BaseViewModel owner, Func<Task> execute, Func<bool> canExecute = null)
            : this(owner, parameter => execute(), canExecute)
        {
        }

        public TrackCommand(BaseViewModel owner, Action<object> execute, Func<bool> canExecute = null)
            : this(owner, parameter => { execute(parameter); return Task.CompletedTask; }, canExecute)
        {
        }

        public TrackCommand(BaseViewModel owner, Func<object, Task> execute, Func<bool> canExecute = null)
        {
            this.owner = owner;
            this.execute = execute;
            this.canExecute = canExecute;
            if (owner != null)
            {
                owner.PropertyChanged += OnOwnerPropertyChanged;
            }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            execute(parameter).FireAndForgetSafeAsync();
        }

        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BaseViewModel.IsBusy))
            {
                ChangeCanExecute();
            }
        }
    }

    /// <summary>
    /// A TrackCommand whose action takes the command parameter as T (default when it is not a T).
    /// </summary>
    public class TrackCommand<T> : TrackCommand
    {
        public TrackCommand(BaseViewModel owner, Action<T> execute, Func<bool> canExecute = null)
            : base(owner, parameter => execute(parameter is T value ? value : default(T)), canExecute)
        {
        }

        public TrackCommand(BaseViewModel owner, Func<T, Task> execute, Func<bool> canExecute = null)
            : base(owner, parameter => execute(parameter is T value ? value : default(T)), canExecute)
        {
        }
    }
}
