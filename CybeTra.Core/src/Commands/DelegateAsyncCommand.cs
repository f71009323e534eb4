/*
 * Two concrete async commands: one runs a parameterless Func<Task>, the other casts the command
 * parameter to T and passes it on. Both mark themselves as executing for the length of the task
 * and send any exception to the optional handler. They report that they can run only when the
 * optional predicate (true when absent) and the base re-entry check both pass.
 */
using System;
using System.Threading.Tasks;

namespace CybeTra.Core.Commands
{
    public class DelegateAsyncCommand : BaseDelegateAsyncCommand
    {
        public DelegateAsyncCommand(Func<Task> commandTask, Func<bool> canExecuteFunc = null,
            bool allowMultipleExecution = false, Action<Exception> exceptionHandler = null) :
            base(allowMultipleExecution, exceptionHandler)
        {
            CommandTask = commandTask;
            CanExecuteFunc = canExecuteFunc;
        }

        private Func<bool> CanExecuteFunc { get; }
        private Func<Task> CommandTask { get; }

        /// <summary>
        /// Convenience overload for callers with no parameter. It goes through the protected
        /// override, which ignores the parameter anyway.
        /// </summary>
        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public override async Task ExecuteAsync(object parameter)
        {
            // The exception is caught here, so it is dropped silently when no handler was given.
            // The finally clears IsExecuting whether the task succeeds or fails, which re-enables
            // the command.
            try
            {
                IsExecuting = true;
                await CommandTask();
            }
            catch (Exception e)
            {
                ExceptionHandler?.Invoke(e);
            }
            finally
            {
                IsExecuting = false;
            }
        }

        protected override bool CanExecute(object parameter)
        {
            return (CanExecuteFunc?.Invoke() ?? true) && CanExecuteAgain();
        }
    }

    public class DelegateAsyncCommand<T> : BaseDelegateAsyncCommand
    {
        public DelegateAsyncCommand(Func<T, Task> commandTask, Func<T, bool> canExecuteFunc = null,
            bool allowMultipleExecution = false, Action<Exception> exceptionHandler = null) :
            base(allowMultipleExecution, exceptionHandler)
        {
            CommandTask = commandTask;
            CanExecuteFunc = canExecuteFunc;
        }

        private Func<T, bool> CanExecuteFunc { get; }
        private Func<T, Task> CommandTask { get; }

        public bool CanExecute(T parameter)
        {
            return (CanExecuteFunc?.Invoke(parameter) ?? true) && CanExecuteAgain();
        }

        public override async Task ExecuteAsync(object parameter)
        {
            try
            {
                IsExecuting = true;
                // The cast throws InvalidCastException for a wrong type, and for null when T is a
                // non-nullable value type. Because it sits inside the try, that exception also
                // goes to the handler.
                await CommandTask((T)parameter);
            }
            catch (Exception e)
            {
                ExceptionHandler?.Invoke(e);
            }
            finally
            {
                IsExecuting = false;
            }
        }

        protected override bool CanExecute(object parameter)
        {
            // This cast is outside any try, so a parameter of the wrong type makes CanExecute
            // itself throw.
            return CanExecute((T)parameter);
        }
    }
}
