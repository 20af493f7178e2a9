/*
 * Runs a function on a thread-pool task in the Begin/End async pattern and captures its result or
 * exception in a TTaskResult. BeginAsyncInvoke starts the task with the context object as its
 * AsyncState and calls the callback from a continuation, passing the task itself as the
 * IAsyncResult. EndAsyncInvoke casts that back and either rethrows the captured exception or
 * returns the result.
 */
using System;
using System.Threading.Tasks;


namespace FrameWork
{
    public static class AsyncImpl
    {
        public static TTaskResult<TRes> Exec<TRes>(Func<TRes> _func)
        {

            var tcRes = new TTaskResult<TRes>();
            try
            {
                tcRes.Result = _func();
            }
            catch (Exception _exe)
            {
                tcRes.Exception = _exe;
            }

            return tcRes;
        }


        public static IAsyncResult BeginAsyncInvoke(Action _act, AsyncCallback _cb, object _oCtx)
        {
            return BeginAsyncInvoke<int>(() => {
                _act();
                return 1; // a dummy call
                },
                _cb, _oCtx
            );
        }


        public static IAsyncResult BeginAsyncInvoke<TRes>(Func<TRes> _func, AsyncCallback _cb, object _oCtx)
        {

            var ts = new Task<TTaskResult<TRes>>((_o) => {
                return Exec(_func);
            }, _oCtx);

            ts.ContinueWith((_tsk) => {
                _cb(_tsk);
            });

            ts.Start();

            return ts;
        }

        public static TRes EndAsyncInvoke<TRes>(IAsyncResult _ar)
        {
            // The cast only succeeds for the object returned by the generic BeginAsyncInvoke with
            // the same TRes; results from the Action overload need TRes of int.
            var ts = (Task<TTaskResult<TRes>>)_ar;
            if (ts.Result.Exception != null)
            {
                throw ts.Result.Exception;
            }

            return ts.Result.Result;
        }
    }
}
