/*
 * Bridges the lobby logic to the UI. It queues network messages, replays them through the
 * OnPostMessage event on the app's dispatcher, and turns alerts, dialogs and window closes into
 * calls on the LobbyFrame's app. Dialog results come back later through OnDialogClosed handlers
 * that forward to the LobbyFrame; the user-data result goes through a second dispatch.
 * SetLobbyFrame must be called before any method that uses m_pLobbyFrame, and many of the virtual
 * members are empty hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace FrameWork
{
	public class LobbyManagerWinLink
	{
		public delegate bool MessageHandler(CSocketsMessage aMsg);
		public event MessageHandler OnPostMessage;

		public delegate void ShowUpgradeHandler();
		public event ShowUpgradeHandler OnShowUpgrade;

	    private Queue<CSocketsMessage> vecMessages = new Queue<CSocketsMessage>();

    	/// <summary>
    	/// The lock guards the queue against posting and draining at the same time. The drain is
    	/// requested through DispatchAction; with no app, the message stays queued until a later
    	/// post drains it.
    	/// </summary>
    	public void PostMessage(CSocketsMessage aMsg)
    	{
			lock (this)
			{
				vecMessages.Enqueue(aMsg);
			}
            CBApp app = m_pLobbyFrame.cbApp;
			if (app != null)
				app.DispatchAction(DoPostMessage, true);
        }
	    /// <summary>
	    /// Empties the whole queue in one call while holding the lock, so handlers run under it and
	    /// a PostMessage from another thread waits until the drain ends. Network activity is shown
	    /// on the device around each message, and the handler's return value is ignored.
	    /// </summary>
	    public void DoPostMessage()
	    {
		    lock (this)
		    {
			    if (vecMessages.Count > 0)
			    {
				    do
				    {
                	    CBApp app = m_pLobbyFrame.cbApp;
                	    app.GetDevice().ShowNetworkActivity(true);
					    CSocketsMessage rMsg = vecMessages.Dequeue();
            		    OnPostMessage(rMsg);
                	    app.GetDevice().ShowNetworkActivity(false);
				    } while (vecMessages.Count > 0);
			    }
		    }
	    }
	    

		protected CBFrame         lastFrame;
	    protected LobbyFrame      m_pLobbyFrame;
	    protected LobbyFrame      m_pSettingsFrame;
	    protected UIServerStatistics m_pServerStats;

	    public void ActivateFrame(CBFrame aFrame)
	    {
		    m_pLobbyFrame.ActivateFrame(aFrame);
	    }
    
	    public virtual void ShowStatistics(StatisticsData aSD)
	    {
		    m_pLobbyFrame.ShowStatistics(aSD);
	    }


	    public void Alert(string strMsg)            { m_pLobbyFrame.cbApp.InfoMsg(strMsg); }
	    public void YesNo(string strYesNo, CBApp.OnPrompt p, object o = null) {m_pLobbyFrame.cbApp.YesNo(strYesNo, p, o);}

		public virtual void ShowURL(string strURL) {}

		/// <summary>
		/// Opens the password dialog non-modally. The method returns false on every call, and the
		/// result arrives later through OnChangePasswordDiaClosed.
		/// </summary>
		public virtual bool ChangePassword(string strOldPW, AuthenticationData rAD)
	    {
		    bool bResult = false;
    
		    string strTitle = "Change Password";
    
            {
                ChangePasswordFrame  dia = new  ChangePasswordFrame(strOldPW, rAD, strTitle);
                dia.OnDialogClosed += OnChangePasswordDiaClosed;
                m_pLobbyFrame.cbApp.GetControlFactory().ShowFrameAsDialog(dia, false);
            }
		    return bResult;
    }
	    public void OnChangePasswordDiaClosed(int nResult) { m_pLobbyFrame.OnChangePasswordDiaClosed(nResult); }

		/// <summary>
		/// Holds the user-data dialog result between OnChangeUserDataDiaClosed and the dispatched
		/// RelayCloseUserDataDia, because the dispatched action takes no arguments.
		/// </summary>
		int nResult;
		public virtual bool ChangeUserData(PlayerItem pLocalPlayerItem, bool bEditNickname)
	    {
		    bool bResult = false;

		    string strTitle;
		    strTitle = "ChangeUserData";

            ChangeUserDataFrame dia = new ChangeUserDataFrame(pLocalPlayerItem, bEditNickname, strTitle);
            dia.OnDialogClosed += OnChangeUserDataDiaClosed;
            m_pLobbyFrame.cbApp.GetControlFactory().ShowFrameAsDialog(dia, false);
		    return bResult;
        }
	    public void OnChangeUserDataDiaClosed(int nResult) { this.nResult = nResult; ;
            CBApp app = m_pLobbyFrame.cbApp;
			if (app != null)
				app.DispatchAction(RelayCloseUserDataDia, false);
        }
	    public void RelayCloseUserDataDia() { m_pLobbyFrame.OnChangeUserDataDiaClosed(nResult); }

	    public virtual void ShowWorld() {}

	    public virtual void OnReceiveId() {}
	    public virtual void OnReceiveIdTimeOut() {}
	    public virtual Link GetLogHdl() { return new Link(); }

	    public virtual void ShowNetMeetingWindow() {}
	    public virtual void HideNetMeetingWindow() {}

        /// <summary>
        /// Both overloads set the frame's pop count, 1 for the overload without arguments, and
        /// dispatch ForceClose through the app.
        /// </summary>
        public virtual void Close(int nPopCount)
        {
			CBApp app = m_pLobbyFrame.cbApp;
			m_pLobbyFrame.SetPopCount(nPopCount);
			app.DispatchAction(m_pLobbyFrame.ForceClose, true);
		}
        public virtual void Close()
        {
			CBApp app = m_pLobbyFrame.cbApp;
			m_pLobbyFrame.SetPopCount(1);
			app.DispatchAction(m_pLobbyFrame.ForceClose, true);
        }
        public virtual void RefreshURL() { }
		public virtual string GetCurrentURL() { return ""; }
	    public virtual void EndConnectionWait() {}

		public virtual void OnLocalClientDataReceived() { }
	    public virtual void OnSelectGroup() {}

	    public virtual void ShowChatWin() {}
	    public virtual void OpenMediaSystemWin(bool bRequestURLs) {}
	    public virtual void EventCalendarReceived(CSocketsMessage rMsg) {}
	    public virtual void ShowUser(GeoCoordinates rGeo) {}
	    public virtual void OpenSolvedTactics(int nBehindEnd) {}
	    public virtual void EditServerSettings() {} // for ServerAdmin users
	    public void SetStatsWindow(UIServerStatistics aServerStats) { m_pServerStats = aServerStats; }

	    public virtual void SetLobbyFrame(LobbyFrame rFrame) { m_pLobbyFrame = rFrame; }

	    public void CloseWatchFrames() {}

	    public virtual PlayerItem CreateLocalPlayerItem(AuthenticationData rAD)
	    {
		    LocalPlayerItem pLPI = new LocalPlayerItem();
		    SetLocalPlayerData(pLPI, rAD);
		    return pLPI;
        }

	    private void SetLocalPlayerData(LocalPlayerItem pLPI, AuthenticationData rAD)
	    {
		    if (pLPI != null)
		    {
			    pLPI.SetAuthenticationData(rAD);
            }
        }

	    /// <summary>
	    /// Dispatches the Close overload without arguments, which uses pop count 1.
	    /// </summary>
	    public void Restart()
	    {
            CBApp app = m_pLobbyFrame.cbApp;
			if (app != null)
				app.DispatchAction(Close, false);
        }

        public void SetSettingsFrame(LobbyFrame aSettingsFrame) { m_pSettingsFrame = aSettingsFrame; }
        public LobbyFrame GetSettingsFrame() { return m_pSettingsFrame; }

        public virtual void LogIntoChat(String strSender, String str) { }

        #region SubscriptionRenewal
        private UISubscriptionList m_pSubscriptionList = null;

        public void SetSubscriptionList(UISubscriptionList aSubscriptionList) { m_pSubscriptionList = aSubscriptionList; }

        /// <summary>
        /// The subscription list methods do nothing until SetSubscriptionList supplies a list.
        /// </summary>
        public void ClearSubscriptionList()
	    {
		    if (m_pSubscriptionList != null)
			    m_pSubscriptionList.Clear();
	    }

	    public void FillSubscriptionList(List<SubscriptionListItem> pList)
	    {
		    if (m_pSubscriptionList != null)
			    m_pSubscriptionList.Set(pList);
	    }

	    public void AddSubscription(SubscriptionListItem pSubscriptionItem)
	    {
		    if (m_pSubscriptionList != null)
			    m_pSubscriptionList.Add(pSubscriptionItem);
	    }

	    /// <summary>
	    /// Invokes the handlers only when at least one is attached and the app exists, and does so
	    /// through the app dispatcher.
	    /// </summary>
	    public void ShowUpgrades() 
	    {
		    if (OnShowUpgrade != null)
            {
                CBApp app = m_pLobbyFrame.cbApp;
				if (app != null)
					app.DispatchAction(OnShowUpgrade.Invoke, true);
			}
        }
	    #endregion

        public CBFrame GetLastFrame() { return lastFrame; }
	    /// <summary>
	    /// The title is the localized text with n appended; for example, n of 3 ends the title with
	    /// 3.
	    /// </summary>
	    public void NotifySeeksMatched( int n)
	    {
		    m_pLobbyFrame.cbApp.ChangeTitle(Messages.Mess("M_APP_SEEKS_MATCHED_N") + n.ToString());
        }
    }
}
