/*
 * Matches server replies to pending asynchronous requests for LobbyManager. BeginInvoke files a
 * context under the expected reply type, or under the user subtype for USER messages, then may
 * send a serialized request to the server and returns a TAsyncResult. HandleMessage, called from
 * LobbyManager.OnPostProcessMessage for each incoming message, offers it to the pending contexts
 * for that type in the order they were registered. The first context whose filter accepts it
 * stores the deserialized result, runs its callback and is removed. EndInvoke reads the stored
 * result, and CancelCalls drops calls by callback target; the dictionaries are used without
 * locking.
 */
using System;
using System.Collections.Generic;

namespace FrameWork.SSubFrmwrk
{
    public class LobbyManagerInvoke
    {
        private readonly LobbyManager m_mgr;
        /// <summary>
        /// Pending calls for all reply types except USER, in registration order.
        /// </summary>
        private readonly Dictionary<SocketsMessageType, List<InvokeCtx>> m_dctCtxs = new Dictionary<SocketsMessageType, List<InvokeCtx>>();
        /// <summary>
        /// Pending calls for USER replies, keyed by the user subtype from GetUserType.
        /// </summary>
        private readonly Dictionary<int, List<InvokeCtx>> m_dctUsrCtxs = new Dictionary<int, List<InvokeCtx>>();

        public LobbyManagerInvoke(LobbyManager _mgr)
        {
            m_mgr = _mgr;
        }

        public static CSocketsMessage DefaultSer<TInMsg>(TInMsg _msg) where TInMsg : ISocketMessageable
        {
            return _msg.GetSocketsMessage();
        }

        /// <summary>
        /// _usrRes is only used when _msgRes is USER. The context is registered before the request
        /// is sent.
        /// </summary>
        public IAsyncResult BeginInvoke<TIn, TInterm, TOut>(TIn _in
            , Func<TIn, CSocketsMessage> _funcSer
            , SocketsMessageType _msgRes, int _usrRes
            , Func<CSocketsMessage, TInterm[], bool> _funcIsMy
            , Func<CSocketsMessage, TInterm[], TOut> _funcDeser
            , AsyncCallback _cb, object _ctx = null) where TOut : class
        {
            List<InvokeCtx> lstCtxs = null;

            if (_msgRes == SocketsMessageType.USER)
            {
                if (m_dctUsrCtxs.ContainsKey(_usrRes)) { lstCtxs = m_dctUsrCtxs[_usrRes]; }
                else { lstCtxs = new List<InvokeCtx>(); m_dctUsrCtxs.Add(_usrRes, lstCtxs); }

            }
            else
            {
                if (m_dctCtxs.ContainsKey(_msgRes)) { lstCtxs = m_dctCtxs[_msgRes]; }
                else { lstCtxs = new List<InvokeCtx>(); m_dctCtxs.Add(_msgRes, lstCtxs); }

            }

            var tctx = new TInvokeCtx<TIn, TInterm, TOut>(_funcIsMy, _funcDeser);
            tctx.Callback = _cb;
            // The result starts with no value and carries _ctx as user state; HandleMessage fills
            // it in.
            tctx.Result = new TAsyncResult<TOut>(null, _ctx);
            lstCtxs.Add(tctx);

            // A null serializer means only waiting; BeginWaitFor uses this.
            if (_funcSer != null)
            {
                CSocketsMessage _msg = _funcSer(_in);
                // The receiver is always set to the server, whatever the serializer set.
                _msg.SetIdReceiver((int)ConnectId.SERVER);
                m_mgr.Send(_msg);
            }
            return tctx.Result;
        }

        public IAsyncResult BeginWaitFor<TInterm, TOut>(SocketsMessageType _msgRes, int _usrRes
            , Func<CSocketsMessage, TInterm[], bool> _funcIsMy
            , Func<CSocketsMessage, TInterm[], TOut> _funcDeser
            , AsyncCallback _cb, object _ctx = null) where TOut : class
        {
            return BeginInvoke<object, TInterm, TOut>(null, null, _msgRes, _usrRes, _funcIsMy, _funcDeser, _cb, _ctx);
        }

        public bool HandleMessage(CSocketsMessage _msg)
        {
            var mt = (SocketsMessageType)_msg.GetSType();
            List<InvokeCtx> lstCtxs = null;

            if (mt == SocketsMessageType.USER)
            {
                int ut = _msg.GetUserType();
                m_dctUsrCtxs.TryGetValue(ut, out lstCtxs);
            }
            else
            {
                m_dctCtxs.TryGetValue(mt, out lstCtxs);
            }

            if (lstCtxs == null) return false;

            // The first matching context wins and is removed, so one message completes at most one
            // call. An emptied list stays in the dictionary.
            for (int i = 0; i < lstCtxs.Count; i++)
            {
                var ctx = lstCtxs[i];
                if (ctx.HandleMessage(_msg))
                {
                    lstCtxs.Remove(ctx);
                    return true;
                }
            }
            return false;
        }

        public TOut EndInvoke<TOut>(IAsyncResult _ar) where TOut : class
        {
            // Casting to TAsyncResult<TOut> needs the same TOut that was passed to BeginInvoke.
            return ((TAsyncResult<TOut>)_ar).Result;
        }

        /// <summary>
        /// Removes every pending call, in both dictionaries, whose callback delegate belongs to
        /// _target.
        /// </summary>
        public void CancelCalls(object _target)
        {
            foreach (List<InvokeCtx> lst in m_dctCtxs.Values)
            {
                ClearCalls(lst, _target);
            }
            foreach (List<InvokeCtx> lst in m_dctUsrCtxs.Values)
            {
                ClearCalls(lst, _target);
            }
        }

        private void ClearCalls(List<InvokeCtx> _lstCtxs, object _target)
        {
            // Walks backwards so RemoveAt does not skip the next entry.
            for (int i = _lstCtxs.Count - 1; i >= 0; i--)
            {
                var c = _lstCtxs[i];
                var itc = c as ImplContext;
                if (itc != null)
                {
                    if (itc.Callback.Target == _target) _lstCtxs.RemoveAt(i);
                }
            }
        }

        private class TInvokeCtx<TIn, TInterm, TOut> : TImplContext<TOut>, InvokeCtx where TOut : class
        {
            /// <summary>
            /// A one-slot scratch array where the filter can leave a value for the deserializer.
            /// Being static, it is shared by all contexts with the same type arguments, and it is
            /// cleared after each use.
            /// </summary>
            private static readonly TInterm[] g_arrTmp = new TInterm[1];

            private readonly Func<CSocketsMessage, TInterm[], bool> m_funcIsMy;
            private readonly Func<CSocketsMessage, TInterm[], TOut> m_funcDeser;

            public TInvokeCtx(Func<CSocketsMessage, TInterm[], bool> _funcIsMy, Func<CSocketsMessage, TInterm[], TOut> _funcDeser)
            {
                m_funcIsMy = _funcIsMy;
                m_funcDeser = _funcDeser;
            }

            public bool HandleMessage(CSocketsMessage _msg)
            {

                if (!m_funcIsMy(_msg, g_arrTmp))
                {
                    return false;
                }

                TOut res = m_funcDeser(_msg, g_arrTmp);
                g_arrTmp[0] = default(TInterm);

                Result.Result = res;
                // The callback runs at once on the thread that called HandleMessage, after the
                // result is stored.
                Callback(Result);

                return true;
            }
        }

        private interface InvokeCtx
        {
            bool HandleMessage(CSocketsMessage _msg);
        }
    }
}
