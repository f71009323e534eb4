/*
 * Base for Prism commands whose work is asynchronous. Execute forwards to ExecuteAsync, and an
 * IsExecuting flag blocks a second run while one is in progress unless multiple execution is
 * allowed. Subclasses set IsExecuting around their work, and each change raises CanExecuteChanged
 * so bound controls query CanExecute again.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;

namespace CybeTra.Core.Commands
{
    public abstract class BaseDelegateAsyncCommand : DelegateCommandBase
    {
        protected BaseDelegateAsyncCommand(bool allowMultipleExecution = false, Action<Exception> exceptionHandler = null)
        {
            AllowMultipleExecution = allowMultipleExecution;
            ExceptionHandler = exceptionHandler;
        }

        protected bool AllowMultipleExecution { get; }
        private bool isExecuting;
        protected Action<Exception> ExceptionHandler { get; }
        protected bool IsExecuting
        {
            get => isExecuting;
            set
            {
                // The event is raised only on a real change, so setting the same value twice
                // doesn't fire it twice.
                if (isExecuting != value)
                {
                    isExecuting = value;
                    RaiseCanExecuteChanged();
                }
            }
        }

        protected bool CanExecuteAgain()
        {
            return AllowMultipleExecution || !IsExecuting;
        }

        /// <summary>
        /// Because this is async void, the caller can't await the task. Only ExecuteAsync's own
        /// handling decides what happens to its exceptions.
        /// </summary>
        protected override async void Execute(object parameter)
        {
            // This is the same test as CanExecuteAgain. With multiple execution off, a call made
            // while a run is in progress returns without doing any work.
            if (!(AllowMultipleExecution || !IsExecuting))
            {
                return;
            }

            await ExecuteAsync(parameter);
        }

        public abstract Task ExecuteAsync(object parameter);
    }
}
