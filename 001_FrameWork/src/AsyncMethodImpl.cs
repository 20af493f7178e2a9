/*
 * Holds the callback and async result of an operation in progress. TImplContext exposes the shared
 * BaseResult as a TAsyncResult<TData>. TTaskResult pairs a function's result with any exception it
 * threw, as AsyncImpl.Exec fills it.
 */
using System;

namespace FrameWork
{
    public class ImplContext
    {
        public  ImplContext(AsyncCallback _cb)
        {
            this.Callback = _cb;
        }
        public AsyncCallback Callback
        {
            get;
            set;
        }

        public BaseAsyncResult BaseResult
        {
            get;
            set;
        }
    }
    public class TImplContext<TData>: ImplContext
        where TData: class
    {
        public TAsyncResult<TData> Result
        {
            // Casts BaseResult back, so a different BaseAsyncResult subtype stored through the
            // base property makes this getter throw InvalidCastException.
            get { return ((TAsyncResult<TData>)this.BaseResult);  }
            set { this.BaseResult = value; }
        }

        public TImplContext(AsyncCallback _cb, TData _resData = default(TData), 
            object _objCtx = null, Predicate<TData> _complete = null)
            : base(_cb)
        {
            this.Result = new TAsyncResult<TData>(_resData, _objCtx, _complete);
        }

        public TImplContext() : base(null)
        {
        }
    }

    public struct TTaskResult<TRes>
    {
        public TRes Result
        {
            get;
            set;
        }

        public Exception Exception
        {
            get;
            set;
        }

    }
}
