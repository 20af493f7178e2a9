/*
 * Provides IAsyncResult implementations that carry a state object and an exception, with no wait
 * handle and no synchronous completion. TAsyncResult adds a result value and decides completion by
 * applying a predicate to it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace FrameWork
{
    public class BaseAsyncResult: IAsyncResult
    {
        public object AsyncState{
            get;
            set;
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return null; }
        }

        public bool CompletedSynchronously {
            get { return false; }
        }

        /// <summary>
        /// The base class never reports completion; TAsyncResult overrides this.
        /// </summary>
        public virtual bool IsCompleted => false;

        public Exception Exception
        {
            get;
            set;
        }

        public BaseAsyncResult()
        {
        }
    }

    public class TAsyncResult<TData>: BaseAsyncResult
    {
        private readonly Predicate<TData> m_complete;
        public TData Result {
            get;
            set; 
        }

        = default(TData);

        public TAsyncResult( TData _resData, object _ctx = null, Predicate<TData> _complete = null): base()
        {
            if(_complete == null)
            {
                // With no predicate, the result counts as complete once it differs from
                // default(TData), e.g. non-null for a reference type or nonzero for int.
                _complete = _d => !EqualityComparer<TData>.Default.Equals(_d, default(TData));
            }

            this.m_complete = _complete;
            this.AsyncState = _ctx;
            this.Result = _resData;
        }

        public override  bool IsCompleted
        {
            get { return m_complete(this.Result); }
        }

    }
}
