// Stand-in for the RSG promise library (not served by a package registry): a promise that the simulated
// control system resolves; Then runs its callback once the value is there.
using System;

namespace RSG
{
    public interface IPromise<T>
    {
        IPromise<T> Then(Action<T> onResolved);
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly object _lock = new object();
        private bool _resolved;
        private T _value;
        private Action<T> _callbacks;

        public void Resolve(T value)
        {
            Action<T> callbacks;
            lock (_lock)
            {
                _value = value;
                _resolved = true;
                callbacks = _callbacks;
                _callbacks = null;
            }
            callbacks?.Invoke(value);
        }

        public IPromise<T> Then(Action<T> onResolved)
        {
            lock (_lock)
            {
                if (!_resolved)
                {
                    _callbacks += onResolved;
                    return this;
                }
            }
            onResolved(_value);
            return this;
        }
    }
}
