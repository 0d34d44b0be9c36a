// Stand-in for RSG C-Sharp-Promise (promise library): promises that settle once and run their callbacks in order.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        /// <summary>
        /// Only these members exist in this stub; the RSG library also offers Then with a rejection
        /// handler, chaining that returns promises, Done, Finally and more.
        /// </summary>
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
    }

    // A settled promise runs a callback added later at once.
    public class Promise<T> : IPromise<T>
    {
        bool settled;
        T value;
        Exception error;
        readonly List<Action> callbacks = new List<Action>();

        public static IPromise<T> Resolved(T value)
        {
            var p = new Promise<T>();
            p.Resolve(value);
            return p;
        }

        public static IPromise<T> Rejected(Exception error)
        {
            var p = new Promise<T>();
            p.Reject(error);
            return p;
        }

        public void Resolve(T value)
        {
            Settle(value, null);
        }

        public void Reject(Exception error)
        {
            Settle(default(T), error);
        }

        void Settle(T result, Exception ex)
        {
            // RSG throws its own PromiseStateException here, so code that catches by that type
            // misses this InvalidOperationException.
            if (settled)
                throw new InvalidOperationException("The promise is already settled");
            settled = true;
            value = result;
            error = ex;
            foreach (var callback in callbacks)
                callback();
            callbacks.Clear();
        }

        internal void OnSettled(Action<T, Exception> callback)
        {
            if (settled)
                callback(value, error);
            else
                callbacks.Add(() => callback(value, error));
        }

        public IPromise Then(Action<T> onResolved)
        {
            var next = new Promise();
            OnSettled((v, e) => next.Follow(e, () => onResolved(v)));
            return next;
        }
    }

    public class Promise : IPromise
    {
        readonly Promise<bool> inner = new Promise<bool>();

        public static IPromise Resolved()
        {
            var p = new Promise();
            p.Resolve();
            return p;
        }

        // Resolves once every promise has resolved; rejects with the first rejection.
        public static IPromise All(params IPromise[] promises)
        {
            var all = new Promise();
            int left = promises.Length;
            bool done = false;
            if (left == 0)
                all.Resolve();
            foreach (var p in promises)
            {
                p.Then(() =>
                {
                    if (--left == 0 && !done)
                        all.Resolve();
                }).Catch(e =>
                {
                    if (done)
                        return;
                    done = true;
                    all.Reject(e);
                });
            }
            return all;
        }

        public void Resolve()
        {
            inner.Resolve(true);
        }

        public void Reject(Exception error)
        {
            inner.Reject(error);
        }

        // Settles this promise from a source's outcome: a rejection passes on, otherwise the action
        // runs and its exception, if any, rejects.
        internal void Follow(Exception error, Action action)
        {
            if (error != null)
            {
                // A rejection that reaches no handler is dropped silently; RSG raises its
                // UnhandledException event instead.
                Reject(error);
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Reject(ex);
                return;
            }
            Resolve();
        }

        public IPromise Then(Action onResolved)
        {
            var next = new Promise();
            inner.OnSettled((v, e) => next.Follow(e, onResolved));
            return next;
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var next = new Promise();
            inner.OnSettled((v, e) => next.Follow(null, () =>
            {
                if (e != null)
                    onRejected(e);
            }));
            return next;
        }
    }
}
