/*
 * Lists the store products that can be bought as subscriptions and runs each purchase between the
 * device's app store, reached through the control factory, and the chess server, reached through
 * the LobbyManager. CreatePanes builds the subscription list and hooks the store callbacks, and
 * Login then creates the win link and the lobby manager and hooks the server callbacks. A purchase
 * runs in this order: ShowUpgrades asks the server for its product list, the ids go to the store,
 * store products fill the list, a click starts a store purchase, the receipt goes to the server,
 * and the server's reply ends it with an alert. CreatePanes must run before Login, because Login
 * hands the list control to the win link.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace FrameWork
{
	public class LobbyFrame : CBFrame
	{
		public delegate void OnShowUpgrades();
		public delegate void OnStartLogin();
		
		/// <summary>
		/// Set on the first failed store transaction and never cleared here, so only that first
		/// failure shows an alert.
		/// </summary>
		bool bShowedError = false;
		/// <summary>
		/// Set by the first server purchase reply, so every later reply is ignored.
		/// </summary>
		bool bAlreadyFeedback;
		/// <summary>
		/// Number of frames ExecuteClose pops, set through SetPopCount.
		/// </summary>
		protected int m_nPopCount;
		protected LobbyManagerWinLink m_pWinLink;
		// UI Controls
		protected UISubscriptionList cServerSettingsControl;
		protected UIEnterSerial cEnterSerialControl;
		// Chess server control
		protected LobbyManager m_pLobbyManager;
		protected UICustom cLoginControl;
		/// <summary>
		/// Created on demand by CreateDisconnectTimer and disposed by DisconnectHdl on its first
		/// tick.
		/// </summary>
		protected Timer m_pDisconnectTimer = null;
		/// <summary>
		/// Raised at the end of ExecuteClose.
		/// </summary>
		public event OnStartLogin OnStartLoginHdl;
		
		public event OnShowUpgrades OnShowUpgradesHdl;
		
		public LobbyFrame(string strName) : base(strName)
		{
		}
		
		public override string GetImageName()
		{
			return "LobbyFrame32.png";
		} // End of OnGetImageName
		
		public override bool CanClose()
		{
			return true;
		}
		
		public override void CreatePanes()
		{
			CBApp pApp = cbApp;
			SubFrame pFrame = new SubFrame();
			pFrame.Orientation = SubFrame.SubFrameOrientation.Vertical;
			SubFrame pSubFrame1 = new SubFrame();
			pSubFrame1.Orientation = SubFrame.SubFrameOrientation.Vertical;
			// Store results arrive through these wrapper methods, which pass them on unchanged.
			cbApp.GetControlFactory().m_hdlTransaction += OnInAppPurchaseFromAppStoreDelegate;
			cbApp.GetControlFactory().m_hdlAddProduct += OnAddProductFromAppStoreDelegate;
			cServerSettingsControl = pApp.GetControlFactory().CreateSubscriptionListControl();
			cServerSettingsControl.OnItemClicked += OnSubscribe;
			m_aFrame.AddFreeSpacePane(new PaneData(Messages.Mess("M_DIA_SERVER_SETTINGS"), cServerSettingsControl));
		}
		
		public void OnInAppPurchaseFromAppStoreDelegate(string strProductId, bool bResult, string strReceipt)
		{
			OnInAppPurchaseFromAppStore(strProductId, bResult, strReceipt);
		}
		
		public void OnAddProductFromAppStoreDelegate(string strId, string strTitle, string strDescr, float price, string strCurrency)
		{
			OnAddProductFromAppStore(strId, strTitle, strDescr, price, strCurrency);
		}
		
		public virtual void CreateWinLink()
		{
			m_pWinLink = new LobbyManagerWinLink();
		}
		
		public virtual void CreateLobbyManager(AuthenticationData pAuthenticationData)
		{
			m_pLobbyManager = new LobbyManager(m_pWinLink, pAuthenticationData);
		}
		
		/// <summary>
		/// The win link must exist before CreateLobbyManager, whose constructor receives it, and
		/// SetLobbyManager then hooks the server events; the list passed last is the one
		/// CreatePanes built.
		/// </summary>
		public virtual void Login(AuthenticationData pAuthenticationData)
		{
			CreateWinLink();
			CreateLobbyManager(pAuthenticationData);
			SetLobbyManager(m_pLobbyManager);
			m_pWinLink.SetLobbyFrame(this);
			m_pWinLink.SetSubscriptionList(cServerSettingsControl);
		}
		
		public void OnBuyVoucher()
		{
		}
		
		/// <summary>
		/// Opens the serial dialog with an empty starting value and attaches the close handler
		/// after EnterSerial returns.
		/// </summary>
		public void OnEnterSerial()
		{
			cEnterSerialControl = cbApp.GetControlFactory().CreateEnterSerialControl();
			string strOlsSerial = "";
			cEnterSerialControl.EnterSerial(strOlsSerial);
			cEnterSerialControl.OnDialogClosed += OnEnterSerialClosed;
		}
		
		/// <summary>
		/// Sends the serial to the lobby manager whatever nResult the dialog returned.
		/// </summary>
		public void OnEnterSerialClosed(int nResult, string strSerial)
		{
			bool bOk = false;
			m_pLobbyManager.SendSerial(strSerial, bOk);
		}
		
		/// <summary>
		/// Progress shown here stays up until CloseProgress runs on the server reply, or until a
		/// failed store transaction hides it.
		/// </summary>
		public void OnSubscribe(SubscriptionListItem aItem)
		{
			cbApp.GetControlFactory().ShowInProgress(true);
			cbApp.GetControlFactory().PurchaseProduct(aItem.strId);
		}
		
		public override CommandManager CreateCommandManager()
		{
			return new SettingsCommandManager(this);
		}
		
		public override MenuRoot CreateMenu()
		{
			MenuRoot pRoot = new MenuRoot();
			MenuGroup pGroup = new MenuGroup(Messages.Mess("M_HOME"));
			pGroup.Add(CreatePanesSection());
			// Now we are done - finish and return our structure.
			pRoot.Add(pGroup);
			return pRoot;
		}
		
		/// <summary>
		/// Each handler is removed before it is added, so calling this twice with the same manager
		/// still leaves one subscription each and each event runs the handler once.
		/// </summary>
		public virtual void SetLobbyManager(LobbyManager pLobbyManager)
		{
			m_pLobbyManager = pLobbyManager;
			m_pLobbyManager.m_hdlInAppPurchase -= OnInAppPurchaseFromChessServer;
			m_pLobbyManager.m_hdlInAppPurchase += OnInAppPurchaseFromChessServer;
			m_pLobbyManager.m_hdlInAppPurchaseList -= OnInAppPurchaseListFromChessServer;
			m_pLobbyManager.m_hdlInAppPurchaseList += OnInAppPurchaseListFromChessServer;
			m_pLobbyManager.GetLobbyManagerWinLink().SetSettingsFrame(this);
		}
		
		public override void OnActivate()
		{
		}
		
		/// <summary>
		/// Collects the ids in server order and asks the store for them; an empty server list gives
		/// an empty request.
		/// </summary>
		public void OnInAppPurchaseListFromChessServer(List<SubscriptionItem> vecList)
		{
			List<string> vecProductIds = new List<string>();
			int i = 0;
			for (; i < vecList.Count; i++)
			{
				vecProductIds.Add(vecList[i].strId);
			}
			cbApp.GetControlFactory().RequestProducts(vecProductIds);
		}
		
		/// <summary>
		/// The store title becomes the list's short description and the store description the
		/// detail text; the reload is queued through DispatchAction.
		/// </summary>
		public void OnAddProductFromAppStore(string strId, string strTitle, string strDescr, float price, string strCurrency)
		{
			SubscriptionListItem aItem = new SubscriptionListItem();
			aItem.strId = strId;
			aItem.strDescription = strTitle;
			aItem.price = price;
			aItem.strDetailDescription = strDescr;
			aItem.strCurrency = strCurrency;
			cServerSettingsControl.Add(aItem);
			cbApp.DispatchAction(new Action(cServerSettingsControl.Reload), true);
		}
		
		/// <summary>
		/// On success the receipt goes to the server, and progress stays up until its reply; on
		/// failure the alert shows once and progress is hidden at once.
		/// </summary>
		public void OnInAppPurchaseFromAppStore(string strId, bool bOk, string strReceipt)
		{
			if (bOk)
			{
				if (m_pLobbyManager != null)
				{
					m_pLobbyManager.Subscribe(strId, strReceipt);
				}
			}
			else
			{
				if (!bShowedError)
				{
					bShowedError = true;
					m_pLobbyManager.GetLobbyManagerWinLink().Alert("transaction failed");
				}
				cbApp.GetControlFactory().ShowInProgress(false);
			}
		}
		
		/// <summary>
		/// Only nResult 1 counts as success and reports nMonths; any other value gives the error
		/// alert.
		/// </summary>
		public void OnInAppPurchaseFromChessServer(InAppPurchaseDataReply aInAppPurchaseData)
		{
			if (bAlreadyFeedback)
			{
				return;
			}
			bAlreadyFeedback = true;
			cbApp.DispatchAction(new Action(CloseProgress), true);
			if (aInAppPurchaseData.nResult == 1)
			{
				m_pLobbyManager.GetLobbyManagerWinLink().Alert("Subscription successfully purchased:" + aInAppPurchaseData.nMonths.ToString() + " months subscription for elrarel");
			}
			else
			{
				m_pLobbyManager.GetLobbyManagerWinLink().Alert("Error in subscription");
			}
		}
		
		public void CloseProgress()
		{
			cbApp.GetControlFactory().ShowInProgress(false);
		}
		
		/// <summary>
		/// CanClose returns true in this class, so the else branch is reached only through an
		/// override.
		/// </summary>
		public virtual void ForceClose()
		{
			if (CanClose())
			{
				if (m_pLobbyManager != null)
				{
					m_pLobbyManager.LogOut();
				}
				ExecuteClose();
			}
			else
			{
				m_pLobbyManager.GetLobbyManagerWinLink().Alert("Close your game first");
			}
		}
		
		/// <summary>
		/// Saves the layout, pops m_nPopCount frames, so SetPopCount(2) pops two, then raises
		/// OnStartLoginHdl to start a new login.
		/// </summary>
		public virtual void ExecuteClose()
		{
			m_aFrame.SaveLayout();
			for (int i = 0; i < m_nPopCount; i++)
			{
				cbApp.Pop();
			}
			if (OnStartLoginHdl != null)
			{
				OnStartLoginHdl();
			}
		}
		
		void CreateDisconnectTimer()
		{
			if (m_pDisconnectTimer == null)
			{
				// First tick after 150 ms, then every 150 ms until DisconnectHdl disposes the
				// timer.
				m_pDisconnectTimer = new Timer(new TimerCallback(DisconnectHdl), null, TimeSpan.FromMilliseconds(150), TimeSpan.FromMilliseconds(150));
			}
		}
		
		/// <summary>
		/// Disposes the timer on its first tick, then queues ExecuteClose through DispatchAction.
		/// </summary>
		public virtual void DisconnectHdl(object sender)
		{
			m_pDisconnectTimer.Dispose();
			cbApp.DispatchAction(() => ExecuteClose(), false);
		}
		
		public void Disconnect()
		{
			m_pLobbyManager.LogOut();
		}
		
		public void OnChangePasswordDiaClosed(int nResult)
		{
			if (m_pLobbyManager != null)
			{
				m_pLobbyManager.OnChangePasswordDiaClosed(nResult);
			}
		}
		
		public void OnChangeUserDataDiaClosed(int nResult)
		{
			if (m_pLobbyManager != null)
			{
				m_pLobbyManager.OnChangeUserDataDiaClosed(nResult);
			}
		}
		
		/// <summary>
		/// Guests get an alert; other users get a StatisticsFrame, built and pushed inside the
		/// dispatched action.
		/// </summary>
		public void ShowStatistics(StatisticsData aSD)
		{
			if (!m_pLobbyManager.IsGuest())
			{
				cbApp.DispatchAction(() => 
		                     {
				StatisticsFrame aStatFrame = new StatisticsFrame("Statistics", aSD);
				cbApp.Push(aStatFrame);
			}, true);
			}
			else
			{
				cbApp.Alert(Messages.Mess("M_NOT_ALLOWED_FOR_GUESTS"));
			}
		}
		
		/// <summary>
		/// Pops only this frame, unlike ExecuteClose, which pops m_nPopCount frames.
		/// </summary>
		public override void Close()
		{
			cbApp.Pop();
		}
		
		/// <summary>
		/// This hook and the ones below do nothing here, and their Can checks return false.
		/// </summary>
		public virtual void BestGame()
		{
		}
		
		public virtual bool CanBestGame()
		{
			return false;
		}
		
		public virtual void ListenToRadio()
		{
		}
		
		public virtual bool CanListenToRadio()
		{
			return false;
		}
		
		public virtual void RealWorldGames()
		{
		}
		
		public virtual bool CanRealWorldGames()
		{
			return false;
		}
		
		public virtual void PingServer()
		{
		}
		
		public virtual bool CanPingSerer()
		{
			return false;
		}
		
		public virtual void RefreshPlayers()
		{
		}
		
		public virtual void RefreshGames()
		{
		}
		
		public virtual LobbyManager GetLobbyManager()
		{
			return m_pLobbyManager;
		}
		
		/// <summary>
		/// Does nothing unless a handler is subscribed; otherwise it queues the server list request
		/// and then calls the handler.
		/// </summary>
		public void ShowUpgrades()
		{
			if (OnShowUpgradesHdl != null)
			{
				cbApp.DispatchAction(new Action(GetLobbyManager().RequestInAppPurchaseList), true);
				OnShowUpgradesHdl();
			}
		}
		
		public override void Cleanup()
		{
		}
		
		public void SetPopCount(int nPopCount)
		{
			m_nPopCount = nPopCount;
		}
		
		/// <summary>
		/// Detaches the two server handlers that SetLobbyManager attached, after the base teardown.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy();
			if (m_pLobbyManager != null)
			{
				m_pLobbyManager.m_hdlInAppPurchase -= OnInAppPurchaseFromChessServer;
				m_pLobbyManager.m_hdlInAppPurchaseList -= OnInAppPurchaseListFromChessServer;
			}
		}
		
		public virtual void SetGroupData(GroupData aGroupData)
		{
		}
		
		public virtual void StreamingBack()
		{
		}
	} // End Of LobbyFrame Class
} // End of namespace FrameWork
