// Stand-in for the Mopups package: the popup stack (Mopups.Interfaces.IPopupNavigation, Mopups.Services.MopupService).
using Microsoft.Maui.Controls;
using Mopups.Pages;

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, bottom first; the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        /// <summary>Closes the given popup wherever it is in the stack; does nothing if it is not open.</summary>
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Mopups.Services
{
    using Mopups.Interfaces;

    /// <summary>
    /// The app's popup stack. A pushed popup is parented to the app's window (or the application)
    /// so its resources and bindings resolve, and gets Appearing; a removed one gets Disappearing
    /// and is detached. Nothing is animated here.
    /// </summary>
    public class MopupService : IPopupNavigation
    {
        private static readonly Lazy<MopupService> instance = new Lazy<MopupService>(() => new MopupService());
        private readonly object gate = new object();
        private readonly List<PopupPage> stack = new List<PopupPage>();

        public static IPopupNavigation Instance => instance.Value;

        /// <summary>Raised after a popup is pushed or removed.</summary>
        public static event EventHandler StackChanged;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (gate) return stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (gate)
            {
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page is already in the popup stack.");
                stack.Add(page);
            }

            var application = Application.Current;
            if (page.Parent == null && application != null)
            {
                page.Parent = (Element)application.Windows.FirstOrDefault() ?? application;
            }
            page.SendAppearing();
            StackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (gate)
            {
                if (stack.Count == 0)
                    throw new InvalidOperationException("There is no popup to pop.");
                page = stack[^1];
                stack.RemoveAt(stack.Count - 1);
            }
            Close(page);
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            PopupPage[] pages;
            lock (gate)
            {
                pages = stack.ToArray();
                stack.Clear();
            }
            for (var i = pages.Length - 1; i >= 0; i--)
            {
                Close(pages[i]);
            }
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            bool removed;
            lock (gate) removed = stack.Remove(page);
            if (removed) Close(page);
            return Task.CompletedTask;
        }

        private void Close(PopupPage page)
        {
            page.SendDisappearing();
            if (page.Parent is Window || page.Parent is Application)
            {
                page.Parent = null;
            }
            StackChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
