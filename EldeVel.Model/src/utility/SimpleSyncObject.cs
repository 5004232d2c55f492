/*
 * An ISynchronizeInvoke that never asks callers to marshal. Invoke runs the delegate at once on
 * the calling thread, while BeginInvoke queues it to the thread pool and EndInvoke blocks for the
 * result. The nested AsyncResult carries the outcome from the worker to EndInvoke. It uses fields
 * written with Interlocked and a wait handle created only when first requested.
 */
using System;
using System.ComponentModel;
using System.Threading;
namespace EldeVel.Model.utility
{
    internal class SimpleSyncObject : ISynchronizeInvoke
    {
        private sealed class AsyncResult : IAsyncResult
        {
            private ManualResetEvent m_handle;
            private int m_completed;
            private object m_return;
            private Exception m_exception;

            /// <summary>
            /// The work is queued from the constructor, so it may already be running or finished
            /// when BeginInvoke returns.
            /// </summary>
            public AsyncResult(Delegate method, object[] args)
            {
                m_completed = 0;
                RunDelegateAsync(method, args);
            }

            /// <summary>
            /// Returns the result object itself.
            /// </summary>
            public object AsyncState
            {
                get
                {
                    return this;
                }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    // Lazy creation races the worker: if the worker finishes between the check and
                    // the assignment, its m_handle?.Set sees null. After the barrier the flag is
                    // read again and the handle is set here. Creating the handle already signalled
                    // covers the case where completion came first.
                    if (m_handle == null)
                    {
                        m_handle = new ManualResetEvent(m_completed == 1);
                        Thread.MemoryBarrier();
                        if (m_completed == 1)
                        {
                            m_handle.Set();
                        }
                    }
                    return m_handle;
                }
            }

            public bool CompletedSynchronously
            {
                get
                {
                    return false;
                }
            }

            public bool IsCompleted
            {
                get
                {
                    return m_completed == 1;
                }
            }

            public Exception exception
            {
                get
                {
                    return m_exception;
                }
            }

            public object returnObject
            {
                get
                {
                    return m_return;
                }
            }

            private void RunDelegateAsync(Delegate method, object[] args)
            {
                WaitCallback async = unused =>
                {
                    try
                    {
                        // DynamicInvoke wraps an exception thrown by the target in
                        // TargetInvocationException, and that wrapper is what gets stored.
                        object returnValue = method.DynamicInvoke(args);
                        Interlocked.Exchange(ref m_return, returnValue);
                    }
                    catch (Exception exception)
                    {
                        Interlocked.Exchange(ref m_exception, exception);
                    }
                    // The completion flag is written after the result or exception, so a reader
                    // that sees 1 finds the outcome already stored.
                    Interlocked.Exchange(ref m_completed, 1);
                    m_handle?.Set();
                };

                ThreadPool.QueueUserWorkItem(async);
            }
        }
        private sealed class ReturnValue
        {
            public object ReturnedValue { get; set; }
            public Exception Error { get; set; }
        }
        /// <summary>
        /// Always false, meaning no call needs marshalling to another thread.
        /// </summary>
        public bool InvokeRequired
        {
            get
            {
                return false;
            }
        }

        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            AsyncResult result = new AsyncResult(method, args);
            return result;
        }

        /// <summary>
        /// Waits for the worker, then closes the wait handle even if waiting throws. A stored
        /// exception is rethrown wrapped in a new Exception; otherwise the returned value is given
        /// back.
        /// </summary>
        public object EndInvoke(IAsyncResult result)
        {
            AsyncResult temp = (AsyncResult)result;
            try
            {
                temp.AsyncWaitHandle.WaitOne();
            }
            finally
            {
                temp.AsyncWaitHandle.Close();
            }

            if (temp.exception != null)
            {
                throw new Exception("Error during BeginInvoke", temp.exception);
            }

            return temp.returnObject;
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. Exceptions from the target surface wrapped in
        /// TargetInvocationException.
        /// </summary>
        public object Invoke(Delegate method, object[] args)
        {
            return method.DynamicInvoke(args);
        }
    }
}
