/*
 * Declares the platform-independent surface of a user interface: an abstract factory that creates
 * every control and handles frames, navigation, dialogs, sharing, in-app purchases, leaderboards
 * and notifications, plus a family of abstract control types built on UIControl. Concrete
 * subclasses supply the widgets and report user actions by calling the public OnThis... methods,
 * which raise the matching event only when at least one handler is subscribed, so raising with no
 * subscribers does nothing. List controls read their items either from an IItemProvider such as
 * the in-memory SimpleItemProvider or, for the virtual list, by asking subscribers for a count and
 * for ranges of items.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


namespace FrameWork
{
//===================================================================================
// System
//===================================================================================

public abstract class UIControlFactory
{
/// <summary>
/// Application the factory serves; it is a settable property with no default, so it stays null
/// until something assigns it.
/// </summary>
public CBApp m_aApp { get; set; }

public abstract void CreateFrame(CBFrame aFrame);

public abstract UIServerStatistics CreateServerStatisticsControl(StatisticsData aSD);
/// <summary>
/// bEditNickname is passed straight to the concrete implementation, which decides what the flag
/// changes in the created control.
/// </summary>
public abstract UIEditUserData CreateEditUserDataControl(PlayerItem pLocalPlayerItem,
														bool bEditNickname);
/// <summary>
/// Receives the current password and the authentication data together, so the created control is
/// built from both the old value and the account data.
/// </summary>
public abstract UIChangePassword CreateChangePasswordControl(string rStrOldPW, AuthenticationData rAD);
public abstract UINewPassword CreateNewPasswordControl(string rStrOldPW, AuthenticationData rAD);
public abstract UIEnterSerial CreateEnterSerialControl();
public abstract UISubscriptionList CreateSubscriptionListControl();
public abstract UILogin CreateLoginControl();
public abstract UIInfo CreateInfoControl();
public abstract UIDashboard CreateDashboardControl();
public abstract UIRectangle CreateRectangleControl();
public abstract UIWeb CreateWebControl();
public abstract UIPDF CreatePDFControl(string strUrl);
public abstract UIMap CreateMapControl();
public abstract UILog CreateLogControl();
public abstract UIAd CreateAdControl();
/// <summary>
/// Unlike the other creators, the custom control is handed a SubFrame root and a CommandManager at
/// creation time; UICustom keeps its root in m_aRoot.
/// </summary>
public abstract UICustom CreateCustomControl(SubFrame aRoot, CommandManager aCommandManager);
public abstract void ShowLogo(bool bShowLogo);
public abstract void MaskBackButton(bool bMask);
public abstract void ToggleFullScreen();
public abstract void OnChangeFrame();
public abstract void SetFrameName(CBFrame aFrame, string strName);
public abstract void OnActivateFrame(CBFrame aFrame);
public abstract void DeleteFrame(CBFrame aFrame);
public abstract void DeleteAllFrames();
public abstract CBFrame GetCurrentFrame();
public abstract void DispatchAction(Action anAction, bool bInThread);
public abstract void ChangeTitle(string strCaption);
public abstract void UpdateState(CommandManager aCommandManager);
/// <summary>
/// bHide defaults to false, so callers that pass only the frame get the non-hiding variant.
/// </summary>
public abstract void ShowFrameAsDialog(CBFrame aFrame, bool bHide = false);
public abstract void CreateTabController();
public abstract void DeleteTabController();
public abstract void CreateNavController();
public abstract void DeleteNavController();
public abstract void Push(CBFrame aFrame);
public abstract void Pop();
public abstract void PopAll();
/// <summary>
/// nLeaveOpen is the count of frames the implementation is asked to keep on the navigation stack;
/// its handling of zero or of a count above GetNFrames is left to the subclass.
/// </summary>
public abstract void PopToNWindows(int nLeaveOpen);
public abstract void ShowToolbar(bool bShow);
public abstract void ShowNavigationBar(bool bShow);
public abstract void OnResize(float w, float h);
public abstract void ShowFrameAsDialogInTab(CBFrame aFrame, int nIndex);
// user interface
public abstract string PasteFromClipboard(string strPrompt, string strContent);
public abstract void CopyToClipboard(string strPrompt, string strContent);
/// <summary>
/// Answers are delivered through the CBApp.OnPrompt callback rather than a return value; o is an
/// optional extra object that defaults to null.
/// </summary>
public abstract void YesNo(string strMsg, CBApp.OnPrompt p, Object o = null);
public abstract void ShowEdit(string strMsg); 
public abstract void InfoMsg(string strMsg);
/// <summary>
/// vecOptions lists the choices offered; as with YesNo, the result arrives through the callback p.
/// </summary>
public abstract void Ask(string strMsg, List<string> vecOptions, CBApp.OnPrompt p, Object o = null);
public abstract void ShowInBrowser(string strUrl);
public abstract void Tweet(string strMessage, string strUrl);
public abstract void PostToFaceBook(string strMessage, string strUrl);
public abstract void TellAFriend(string strTitle, string strContent);
public abstract void EmailFile(string strTitle, string strContent);
// app notifications
public abstract void DidEnterBackground(Object o);
public abstract void WillEnterForeground(Object o);
public abstract void WillTerminate(Object o);
public abstract void OnResignActivation(Object o);
public abstract void OnActivated(Object o);

// inAppPurchasing
public delegate void InAppPurchaseTransaction(string strProductId, bool bResult, string strReceipt);

/// <summary>
/// Signature for announcing one purchasable product with its title, description, price and
/// currency, typically once per id answered by RequestProducts.
/// </summary>
public delegate void InAppPurchaseAddProduct(string strId, string strTitle, 
	string strDescr, float price, string strCurrency);

/// <summary>
/// Subscribers receive purchase outcomes only through OnThisInAppPurchaseTransaction, since events
/// can be raised only inside the declaring class.
/// </summary>
public event InAppPurchaseTransaction m_hdlTransaction;
public event InAppPurchaseAddProduct m_hdlAddProduct;

public abstract void RequestProducts(List<string> vecIds);
public abstract bool PurchaseProduct(string strProduct);
/// <summary>
/// Public raiser that lets subclasses or other code report a finished transaction; if nothing is
/// subscribed the report is dropped silently.
/// </summary>
public void OnThisInAppPurchaseTransaction(string strProductId, bool bResult, string strReceipt)
    {
    if (m_hdlTransaction != null)
        {
        m_hdlTransaction(strProductId, bResult, strReceipt);
        }
    }
/// <summary>
/// Raises m_hdlAddProduct with every product detail unchanged; with no subscriber the product is
/// not recorded anywhere.
/// </summary>
public void OnThisAddProduct(string strId, string strTitle, string strDescr, float price, string strCurrency)
    {
    if (m_hdlAddProduct != null)
        {
        m_hdlAddProduct(strId, strTitle, strDescr, price, strCurrency);
        }
    }    



public abstract void SetSettings();
public abstract void Print(string strText);
public abstract void ShowInProgress(bool b);

/// <summary>
/// The app identifier arrives as an int and is handed unchanged to the implementation.
/// </summary>
public abstract void RateApp(int nAppId);
public abstract void DeleteFile(string strFile);
/// <summary>
/// Count of frames as the concrete factory tracks them, relevant when choosing nLeaveOpen for
/// PopToNWindows.
/// </summary>
public abstract int GetNFrames();
public abstract void EnableGameCenter(string strAppName, 
    string strURL);

public abstract void ReportScore(string strLeaderBoard, int nScore);

public abstract void ReportAchievement(string strAchievement);

public abstract void ShowTopList(string strLeaderBoard);
public abstract void Challenge();

public abstract void OnOrientationChanged(string strOrientation);
public abstract void OpenURL(string strUrl);

/// <summary>
/// Stores the notification id that GetNotificationId later returns; pairing the two is up to the
/// implementation.
/// </summary>
public abstract void SetNotificationId(string strNotificationId);
public abstract void ReceivedRemoteNotification();
public abstract string GetNotificationId();

public abstract void ShowPortal();

public abstract UIFeedback CreateFeedbackControl();

}

//===================================================================================
// UIControl.cs
//===================================================================================

public abstract class UIControl
{
/// <summary>
/// Native widget object for this control, typed as Object so each platform can store its own type.
/// </summary>
public Object m_aControl;

//------------------------------------

public virtual void OnShake()
	{
	}

//------------------------------------

public virtual void SetLanguage()
	{
	}

//------------------------------------

public virtual void Destroy()
	{
	// The base Destroy only drops the native widget reference; overrides that release more should
	// still clear it.
	m_aControl = null;
	}

}

//===================================================================================
// UIDashboard.cs
//===================================================================================

public abstract class UIDashboard : UIControl
{
/// <summary>
/// Handler signature for a tapped dashboard entry, receiving the DashboardItem itself rather than
/// an index.
/// </summary>
public delegate void ItemClickHandler(DashboardItem rItem);

public event ItemClickHandler OnItemClicked;

/// <summary>
/// Replaces the displayed items; the concrete dashboard defines whether the list is copied or kept.
/// </summary>
public abstract void SetItems(List<DashboardItem> vecItems);

/// <summary>
/// Called by the concrete dashboard when an entry is tapped; forwards the item to OnItemClicked
/// subscribers if any exist.
/// </summary>
public void OnThisItemClicked(DashboardItem rItem)
	{
	if (OnItemClicked != null)
		{
		OnItemClicked(rItem);
		}
	}
}

//===================================================================================
// UiDevice.cs
//===================================================================================

public abstract class UIDevice
{
public abstract void PlaySound(string strMsg);
public abstract void Vibrate();
public abstract bool HasNetwork();
public abstract void WriteConfig(string strKey, string strValue);
/// <summary>
/// Returns strDefault when the key has no stored value, so callers need no separate existence
/// check.
/// </summary>
public abstract string ReadConfig(string strKey, string strDefault);
public abstract void WriteConfigInt(string strKey, int strValue);
/// <summary>
/// Integer counterpart of ReadConfig; nDefault plays the same fallback role.
/// </summary>
public abstract int ReadConfigInt(string strKey, int nDefault);
public abstract void EnableIdleTimer(bool bEnable);
public abstract void ShowNetworkActivity(bool bShow);
}

//===================================================================================
// UIEditUserData.cs
//===================================================================================

public abstract class UIEditUserData : UIControl
{
/// <summary>
/// nResult is an integer dialog result whose meaning is set by the concrete dialog;
/// UIChangePassword reuses this same delegate type.
/// </summary>
public delegate void DialogClosedHandler(int nResult);

public event DialogClosedHandler OnDialogClosed;

/// <summary>
/// Raises OnDialogClosed with the result; the dialog closes even when no handler is attached.
/// </summary>
public void OnThisDialogClosed(int nResult)
	{
	if (OnDialogClosed != null)
		{
		OnDialogClosed(nResult);
		}
	}

}

//===================================================================================
// UIEnterSerial.cs
//===================================================================================

public abstract class UIEnterSerial : UIControl
{
/// <summary>
/// Besides the result code, the closing serial dialog hands over the serial text the user entered.
/// </summary>
public delegate void SerialDialogClosedHandler(int nResult, string strSerial);

public event SerialDialogClosedHandler OnDialogClosed;

public void OnThisDialogClosed(int nResult, string strSerial)
	{
	if (OnDialogClosed != null)
		{
		OnDialogClosed(nResult, strSerial);
		}
	}

/// <summary>
/// Submits a serial and reports through the bool whether the implementation accepted it.
/// </summary>
public abstract bool EnterSerial(string strSerial);

}

//===================================================================================
// UIFeedback.cs
//===================================================================================

public abstract class UIFeedback : UIControl
{
}

//===================================================================================
// UIListControl.cs
//===================================================================================

public class SimpleItemProvider<T> : IItemProvider<T>
{
/// <summary>
/// Backing store for the provider; readonly, so the list instance is never replaced, only appended
/// to.
/// </summary>
private readonly List<T> m_lst = new List<T>();

/// <summary>
/// Fetches one item by asking GetItemsRange for a range of length one and returning its first
/// element.
/// </summary>
public T GetItem(int _inx)
    {
    var retVal = GetItemsRange(_inx, 1);
    // GetRange with count 1 returns either one element or throws, so an out-of-range index such as
    // 5 on a three-item list ends in an exception from GetRange rather than in default(T).
    return retVal.Count > 0 ? retVal[0] : default(T);
    }

/// <summary>
/// Returns a new list holding the items from _inx through _inx + _cnt - 1; List.GetRange throws if
/// either argument is negative or the range passes Count, e.g. index 2 with count 3 on a four-item
/// list.
/// </summary>
public IList<T> GetItemsRange(int _inx, int _cnt)
    {
    return m_lst.GetRange(_inx, _cnt);
    }

public int Count
    {
    get { return m_lst.Count; }
    }

/// <summary>
/// Appends at the end, so items keep insertion order and indices stay stable; duplicates and nulls
/// are stored as given.
/// </summary>
public void Add(T _itm)
    {
    m_lst.Add(_itm);
    }
}

//===================================================================================

public abstract class UIListControl<T> : UIControl
{
public delegate void RefreshHandler();

public event RefreshHandler OnRefresh;

/// <summary>
/// Concrete list controls call this to ask subscribers to reload data, for example after a
/// pull-to-refresh.
/// </summary>
public void OnThisRefresh()
	{
	if (OnRefresh != null)
		{
		OnRefresh();
		}
	}

public delegate void ItemClickHandler(T rItem);

public event ItemClickHandler OnItemClicked;

/// <summary>
/// Forwards the tapped item, not its position, to OnItemClicked subscribers.
/// </summary>
public void OnThisItemClicked(T rItem)
	{
	if (OnItemClicked != null)
		{
		OnItemClicked(rItem);
		}
	}

public abstract void Clear();

public abstract void Reload();

public abstract void Add(T anItem);

public abstract void Delete(T anItem);

public abstract void Modify(T anItem);

/// <summary>
/// Optional item source for the list; it has no default and must be set before a subclass reads
/// from it.
/// </summary>
public IItemProvider<T> ItemProvider { get; set; }

/// <summary>
/// Default does nothing; subclasses that support sorting interpret n themselves.
/// </summary>
public virtual void Sort(int n)
	{
	}

/// <summary>
/// Default ignores the loaded and total counts; subclasses may override to display progress.
/// </summary>
public virtual void SetDBInfo(int nLoaded, int nTotal)
	{
	}
}

//===================================================================================
// UIInfo.cs
//===================================================================================

public abstract class UIInfo : UIControl
{
public abstract void SetCaption(string strCaption);
}

//===================================================================================
// UILog.cs
//===================================================================================

public abstract class UILog : UIControl
{
public abstract void Add(string strSender, string strMsg);
}

//===================================================================================
// UILogin.cs
//===================================================================================

public abstract class UILogin : UIControl
{
/// <summary>
/// Handler for creating a new account from a user name and password.
/// </summary>
public delegate void OnLoginCreate(string strUser, string strPassword);

public delegate void OnLoginAsRobot();

public delegate void OnLoginHint(string strUser, string strPassword);

/// <summary>
/// Main login handler; aLoginMode travels alongside the credentials so subscribers can handle each
/// login mode differently.
/// </summary>
public delegate void OnLoginAsUser(string strUser, string strPassword,	LoginMode aLoginMode);

public delegate void OnLoginHelp();

public delegate void OnLoginFeedback();

public event OnLoginAsUser OnLoginAsUserHandler;
public event OnLoginCreate OnLoginCreateHandler;
public event OnLoginHint OnLoginHintHandler;
public event OnLoginHelp OnLoginHelpHandler;
public event OnLoginFeedback OnLoginFeedbackHandler;

/// <summary>
/// Raised by the concrete login control when the user logs in; credentials pass through unchanged
/// and are not checked here.
/// </summary>
public void OnThisLoginAsUser(string strUser, string strPassword, LoginMode aLoginMode)
	{
	if (OnLoginAsUserHandler != null)
		{
		OnLoginAsUserHandler(strUser, strPassword, aLoginMode);
		}
	}

public void OnThisLoginCreate(string strUser, string strPassword)
	{
	if (OnLoginCreateHandler != null)
		{
		OnLoginCreateHandler(strUser, strPassword);
		}
	}

/// <summary>
/// Same credential pair as account creation, but delivered to the hint subscribers instead.
/// </summary>
public void OnThisLoginHint(string strUser, string strPassword)
	{
	if (OnLoginHintHandler != null)
		{
		OnLoginHintHandler(strUser, strPassword);
		}
	}

public void OnThisLoginHelp()
	{
	if (OnLoginHelpHandler != null)
		{
		OnLoginHelpHandler();
		}
	}

public void OnThisLoginFeedback()
	{
	if (OnLoginFeedbackHandler != null)
		{
		OnLoginFeedbackHandler();
		}
	}

public void OnThisLoginAsRobot()
	{
	}
}

//===================================================================================
// UIMap.cs
//===================================================================================

public class UIMap : UIControl
{

}

//===================================================================================
// UiMenu.cs
//===================================================================================

public abstract class UIMenuFactory
{
/// <summary>
/// Frame that the created menu widgets belong to, set once by the constructor.
/// </summary>
public CBFrame aFrame;

public UIMenuFactory(CBFrame aFrame)
	{
	this.aFrame = aFrame;
	}

/// <summary>
/// Each create method returns the native widget as Object; bWithCaption asks for a variant that
/// also shows its caption.
/// </summary>
public abstract Object CreateButton(MenuControl aControl, bool bWithCaption);

public abstract Object CreateEdit(EditMenuControl aEdit, bool bWithCaption);

public abstract Object CreateSwitch(SwitchMenuControl aControl, bool bWithCaption);

public abstract Object CreateDropDown(DropDownMenuControl aControl, bool bWithCaption);

public abstract Object CreateComboBox(ComboBoxMenuControl aControl, bool bWithCaption);

/// <summary>
/// The separator takes no menu control, as it carries no data of its own.
/// </summary>
public abstract Object CreateSeparator();

public abstract Object CreateLabel(LabelMenuControl aControl);
}

//===================================================================================
// UIPDF.cs
//===================================================================================

public abstract class UIPDF : UIControl
{

}

//===================================================================================
// UIRectangle.cs
//===================================================================================

public abstract class UIRectangle : UIControl
{
/// <summary>
/// Colour components are floats, passed unchanged to the implementation, which defines their range.
/// </summary>
public abstract void SetRGBA(float r, float g, float b, float a);
}


//===================================================================================
// UIServerSettings.cs
//===================================================================================

public abstract class UIServerSettings : UIListControl<SubscriptionListItem>
{
/// <summary>
/// Replaces the displayed subscription items with the given list.
/// </summary>
public abstract void Set(List<SubscriptionListItem> aList);
public delegate void OnEnterSerial();

public event OnEnterSerial OnEventEnterSerial;

/// <summary>
/// Raised when the user chooses to enter a serial; subscribers are expected to open the serial
/// dialog, e.g. through CreateEnterSerialControl.
/// </summary>
public void OnThisEnterSerial()
	{
	if (OnEventEnterSerial != null)
		{
		OnEventEnterSerial();
		}
	}

public delegate void OnPurchaseSerial();

public event OnPurchaseSerial OnEventPurchaseSerial;

public void OnThisPurchaseSerial()
	{
	if (OnEventPurchaseSerial != null)
		{
		OnEventPurchaseSerial();
		}
	}

/// <summary>
/// Carries the id of the subscription the user picked.
/// </summary>
public delegate void OnSubscribe(string strId);

public event OnSubscribe OnEventSubscribe;

public void OnThisSubscribe(string strId)
	{
	if (OnEventSubscribe != null)
		{
		OnEventSubscribe(strId);
		}
	}
}

//===================================================================================
// UIServerStatistics.cs
//===================================================================================

public abstract class UIServerStatistics : UIControl
{
}

//===================================================================================
// UIFrame.cs
//===================================================================================

public abstract class UIFrame
{
/// <summary>
/// Menu root is created together with the frame, so it is non-null unless later reassigned.
/// </summary>
public MenuRoot m_aMenuRoot = new MenuRoot();

public string m_strName;

public abstract Object AddPane(PaneData aPaneData);

/// <summary>
/// Overload that places the pane inside a given container; the first overload leaves placement to
/// the implementation.
/// </summary>
public abstract Object AddPane(PaneData aPaneData, Object aContainer);

/// <summary>
/// Adds several panes together, arranged by aOrientation and docked at aDockPosition; returns the
/// native object that groups them.
/// </summary>
public abstract Object AddPanes(List<PaneData> vecPaneData,
	CBFrame.PaneOrientation aOrientation, CBFrame.DockPosition aDockPosition);

/// <summary>
/// Like AddPanes but shows the panes as tabs, so no orientation is needed.
/// </summary>
public abstract Object AddPanesAsTab(List<PaneData> vecPaneData,
	CBFrame.DockPosition aDockPosition);

public abstract void AddFreeSpacePane(PaneData aPaneData);

public abstract void CreateMenu();

public abstract void CreatePanes();

public abstract void LoadLayout();

public abstract void SaveLayout();

public abstract void CreateDialog();

public abstract void OnOrientationChanged(string strOrientation);

public abstract void Destroy();

public abstract void EnableButton(int nCommandId, bool bEnabled);


}

//===================================================================================
// UISubscription.cs
//===================================================================================

public abstract class UISubscriptionList : UIListControl<SubscriptionListItem>
{
/// <summary>
/// Fills the subscription list in one step, as opposed to item-by-item Add.
/// </summary>
public abstract void Set(List<SubscriptionListItem> aList);
}

//===================================================================================
// UIVirtualListControl.cs
//===================================================================================

public abstract class UIVirtualListControl<T> : UIControl
{
public delegate void RefreshHandler();

public event RefreshHandler OnRefresh;

public void OnThisRefresh()
	{
	if (OnRefresh != null)
		{
		OnRefresh();
		}
	}

/// <summary>
/// The virtual list pulls its item count from the owner through this handler instead of holding
/// items.
/// </summary>
public delegate int GetCountHandler();

public event GetCountHandler OnGetCount;

/// <summary>
/// Owner returns the items from startIndex for count entries, letting the control load only what it
/// shows.
/// </summary>
public delegate IList<T> FetchRangeHandler(int startIndex, int count);

public event FetchRangeHandler OnFetchRange;

public delegate void ItemClickHandler(T rItem);

public event ItemClickHandler OnItemClicked;

public void OnThisItemClicked(T rItem)
	{
	if (OnItemClicked != null)
		{
		OnItemClicked(rItem);
		}
	}

/// <summary>
/// Returns 0 when no handler is attached, so an unconnected list shows as empty; with several
/// handlers C# returns only the last one's value.
/// </summary>
public int OnThisGetCount()
	{
	return OnGetCount != null ? OnGetCount() : 0;
	}

/// <summary>
/// Without a handler a fresh empty list comes back, so callers never receive null from this method;
/// with several handlers only the last result counts.
/// </summary>
public IList<T> OnThisFetchRange(int startIndex, int count)
	{
	return OnFetchRange != null ? OnFetchRange(startIndex, count) : new List<T>();
	}

/// <summary>
/// Restricts the control to a subset of indices; interpretation is left to the implementation.
/// </summary>
public abstract void SetSubset(IIndexSubset Subset);

public abstract void Clear();

public abstract void Reload();

public abstract void Add(T anItem);

public abstract void Delete(T anItem);

public abstract void Modify(T anItem);

/// <summary>
/// Optional provider kept alongside the fetch events; nothing here wires the two together.
/// </summary>
public IItemProvider<T> ItemProvider { get; set; }

public virtual void Sort(int n)
	{
	}

public virtual void SetDBInfo(int nLoaded, int nTotal)
	{
	}
}

//===================================================================================
// UIWeb.cs
//===================================================================================

public abstract class UIWeb : UIControl
{
/// <summary>
/// Navigates the web control to the given address.
/// </summary>
public abstract void SetUrl(string strUrl);
}

//===================================================================================
// UICustom.cs
//===================================================================================

public class UICustom : UIControl
{
/// <summary>
/// Layout manager the custom control uses to arrange its content; it has no default value.
/// </summary>
public LayoutManager  aLayoutManager;

/// <summary>
/// Root subframe handed in through CreateCustomControl.
/// </summary>
public SubFrame m_aRoot { get; set; }

//------------------------------------

}

//===================================================================================
// UIChangePassword.cs
//===================================================================================

public abstract class UIChangePassword : UIControl
{
#region dialog

/// <summary>
/// Reuses UIEditUserData's delegate type, so handlers receive the same integer result as the
/// edit-user-data dialog.
/// </summary>
public event UIEditUserData.DialogClosedHandler OnDialogClosed;

public void OnThisDialogClosed(int nResult)
	{
	if (OnDialogClosed != null)
		{
		OnDialogClosed(nResult);
		}
	}

#endregion
}

//===================================================================================
// UINewPassword.cs
//===================================================================================

public abstract class UINewPassword : UIControl
{
#region dialog

/// <summary>
/// Unlike the other dialogs, this one reports no result code, only the new password string.
/// </summary>
public delegate void PasswordDialogClosedHandler(string strPassword);

public event PasswordDialogClosedHandler OnDialogClosed;

/// <summary>
/// Forwards the entered password to subscribers; without any subscriber the value is discarded.
/// </summary>
public void OnThisDialogClosed(string strPassword)
	{
	if (OnDialogClosed != null)
		{
		OnDialogClosed(strPassword);
		}
	}

#endregion
}

}
