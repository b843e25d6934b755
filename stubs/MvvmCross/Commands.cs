// Stand-in for MvvmCross (not served by any registry): MvvmCross.Commands - sync and async commands, with and
// without a parameter. ICommand.Execute(object) runs the action (bindings call that).
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Binding;
using MvvmCross.Logging;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : ICommand
    {
        void Execute(T parameter);
        bool CanExecute(T parameter);
        void RaiseCanExecuteChanged();
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        protected static T Cast<T>(object parameter) => (T)MvxValueTypeHelper.MakeSafeValue(typeof(T), parameter);
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;

        /// <summary>
        /// Unlike MvvmCross, whose MvxCommand also accepts an optional canExecute delegate, this
        /// stub takes only the action, so CanExecute always returns true.
        /// </summary>
        public MvxCommand(Action execute) => _execute = execute;

        public bool CanExecute() => true;
        public bool CanExecute(object parameter) => true;
        public void Execute() => _execute();
        public void Execute(object parameter) => _execute();
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand, IMvxCommand<T>
    {
        private readonly Action<T> _execute;

        /// <summary>
        /// As with the non-generic stub, no canExecute delegate is accepted here, unlike MvvmCross,
        /// so every CanExecute overload returns true.
        /// </summary>
        public MvxCommand(Action<T> execute) => _execute = execute;

        public bool CanExecute() => true;
        public bool CanExecute(object parameter) => true;
        public bool CanExecute(T parameter) => true;
        public void Execute() => _execute(default);
        public void Execute(object parameter) => _execute(Cast<T>(parameter));
        public void Execute(T parameter) => _execute(parameter);
    }

    /// <summary>
    /// One execution at a time: while the task runs, CanExecute is false and further executions are ignored.
    /// Fire-and-forget executions (Execute) log their faults.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private int _running;

        public bool IsRunning => _running > 0;

        protected bool CanStart() => !IsRunning;

        protected async Task Run(Func<Task> execute)
        {
            if (System.Threading.Interlocked.CompareExchange(ref _running, 1, 0) != 0)
                return;
            RaiseCanExecuteChanged();
            try
            {
                await execute();
            }
            finally
            {
                _running = 0;
                RaiseCanExecuteChanged();
            }
        }

        protected static void Forget(Task task) =>
            task.ContinueWith(t => MvxInternalLog.Error(t.Exception.GetBaseException(), "Async command failed"), TaskContinuationOptions.OnlyOnFaulted);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;

        /// <summary>
        /// Unlike MvvmCross, this stub accepts no canExecute delegate or allowConcurrentExecutions
        /// flag, so CanExecute depends only on whether a run is already in progress.
        /// </summary>
        public MvxAsyncCommand(Func<Task> execute) => _execute = execute;

        public bool CanExecute() => CanStart();
        public bool CanExecute(object parameter) => CanStart();
        public Task ExecuteAsync(object parameter = null) => Run(_execute);
        public void Execute() => Forget(ExecuteAsync());
        public void Execute(object parameter) => Forget(ExecuteAsync(parameter));
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;

        public MvxAsyncCommand(Func<T, Task> execute) => _execute = execute;

        public bool CanExecute(object parameter) => CanStart();
        public bool CanExecute(T parameter) => CanStart();
        public Task ExecuteAsync(T parameter) => Run(() => _execute(parameter));
        public void Execute(object parameter) => Forget(ExecuteAsync(Cast<T>(parameter)));
        public void Execute(T parameter) => Forget(ExecuteAsync(parameter));
    }
}
