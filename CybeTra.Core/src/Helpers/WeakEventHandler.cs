/*
 * Holds an event callback's method and only a weak reference to its target, so subscribing through
 * Handler doesn't keep the target alive. Each call rebuilds the delegate on the live target, and
 * does nothing once the target has been collected.
 */
using System.Reflection;
namespace CybeTra.Core.Helpers
{
    public sealed class WeakEventHandler<TEventArgs>
            where TEventArgs : EventArgs
    {
        private readonly MethodInfo method;
        private readonly WeakReference targetReference;

        public WeakEventHandler(EventHandler<TEventArgs> callback)
        {
            method = callback.Method;
            targetReference = new WeakReference(callback.Target, true);
        }

        /// <summary>
        /// Matches on both method and target, so removal code can find the wrapper of a given
        /// callback.
        /// </summary>
        public bool Wraps(EventHandler<TEventArgs> callback) => method == callback?.Method && targetReference.Target == callback.Target;

        public void Handler(object sender, TEventArgs e)
        {
            var target = targetReference.Target;
            if (target == null)
                return;

            var callback = (Action<object, TEventArgs>)Delegate.CreateDelegate(typeof(Action<object, TEventArgs>), target, method, true);
            callback?.Invoke(sender, e);
        }
    }
}
