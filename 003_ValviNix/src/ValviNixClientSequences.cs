using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ValviNix.Messages;
using ValviNix.Objects;

namespace ValviNix
{
	/// <summary>
	/// Extension helpers over IAuthClient for sign-in, user and e-mail lookup, subscriptions,
	/// serial numbers, ducats and server logging. Admin calls need a token from CreateAdminToken or
	/// CreateAdminTokenAsync.
	/// </summary>
	public static class ValviNixClientSequences
	{
		/// <summary>
		/// The most user names sent in one AdminMultiGetUsersRequest by GetMultUsersPagedAsync.
		/// </summary>
		private const int PAGE_SIZE = 100;
		/// <summary>
		/// Values for the tcmd argument of RequestDucatsTransaction and
		/// RequestDucatsTransactionAsync.
		/// </summary>
		public const int CmdDucatsPreparePayment = 1;
		public const int CmdDucatsCommitPayment = 2;
		public const int CmdDucatsRollbackPayment = 3;
		public const int CmdDucatsCreditStatus = 4;
		private const int MAX_DAYS_TO_PAY = 365*3;
		/// <summary>
		/// The cap GetConvertedDays puts on remaining BASIC days before conversion, so the PREMIUM
		/// result never exceeds 730 days.
		/// </summary>
		private const int MAX_DAYS_TO_CONVERT = 365*3;
		/// <summary>
		/// A BASIC subscription without auto-renewal must run beyond this many days from today to
		/// be convertible.
		/// </summary>
		public const int MIN_DAYS_TO_CONVERT = 91;

		/// <summary>
		/// Process-wide credentials used by every admin sign-in in this class; setting them affects
		/// all callers.
		/// </summary>
		public static string AdminUser
		{
			get
			{ 
				return admin;
			}
			set
			{
				admin = value;
			}
		}

		public static string AdminPassword
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		private static string admin = "admin";
		private static string password = "pwd";

		/// <summary>
		/// Returns null rather than throwing when the admin sign-in is refused, so callers must
		/// handle a null token.
		/// </summary>
		public static string CreateAdminToken(this IAuthClient authClient)
		{
			var lr = authClient.Execute(new AdminLoginRequest() { User = AdminUser, Password = AdminPassword });
			if (lr.ResultCode == LoginResultType.OK)
			{
				return lr.Token;
			}
			else
			{
				return null;
			}
		}

		public static async Task<string> CreateAdminTokenAsync(this IAuthClient authClient)
		{
			var lr = await authClient.ExecuteAsync(new AdminLoginRequest() { User = AdminUser, Password = AdminPassword });
			if (lr.ResultCode == LoginResultType.OK)
			{
				return lr.Token;
			}
			else
			{
				return null;
			}
		}

		/// <summary><para>Sets a credit card validated flag in an authentication server's database.</para></summary>
		/// <param name="idCC"><para>ID of a credit card.</para></param>
		/// <param name="_strUser"><para>A user who wants to validate the card. This user must be administrator.</para></param>
		/// <param name="_bValidated"><para>Boolean flag: true - validated, false - not validated.</para></param>
		/// <returns><para>Returns true if the user operation was successful; false - otherwise.</para></returns>
		public static async Task<bool> SetCreditCardValidatedAsync(
			this IAuthClient authClient,
			string _strUser,
			int idCC,
			bool _bValidated)
		{
			// Signs in as the configured administrator; if that fails, the request below carries a
			// null admin token.
			var strAdminToken = await CreateAdminTokenAsync(authClient);
			var cc = (await authClient.ExecuteAsync(new AdminSetValidatedCardRequest(_strUser, strAdminToken) { ID = idCC, Validated = _bValidated })).CreditCards
						.SingleOrDefault(_cc => _cc.ID == idCC);
			// Success means the server's response lists exactly one card with this ID and it holds
			// the requested flag. No matching card gives false; a duplicate ID makes
			// SingleOrDefault throw.
			return cc != null && cc.Validated == _bValidated;
		}

		/// <summary><para>Sets a credit card validated flag in an authentication server's database.</para></summary>
		/// <param name="_cc"><para>A credit card to be validated.</para></param>
		/// <param name="_strUser"><para>A user who wants to validate the card. This user must be administrator.</para></param>
		/// <param name="_bValidated"><para>Boolean flag: true - validated, false - not validated.</para></param>
		/// <returns><para>Returns true if the user operation was successful; false - otherwise.</para></returns>
		public static Task<bool> SetCreditCardValidatedAsync(
			this IAuthClient authClient,
			string _strUser,
			CreditCard _cc,
			bool _bValidated)
		{
			return SetCreditCardValidatedAsync(authClient, _strUser, _cc.ID, _bValidated);
		}

		/// <summary><para>Asynchronously checks if a user exists.</para></summary>
		/// <param name="_strUser"><para>A user to check.</para></param>
		/// <returns><para>Returns true if the user exists; false - otherwise.</para></returns>
		/// <seealso cref="ValviNixClientInst.UserExistsAsync"/>
		public static async Task<bool> UserExistsAsync(this IAuthClient authClient, string _strUser)
		{
			var resGet = await authClient.ExecuteAsync(new GetUserRequest(_strUser));
			// Any result other than NOTFOUND, errors included, counts as existing.
			return resGet.ResultCode != GetUserResultType.NOTFOUND;
		}

		/// <summary><para>Asynchronously checks if an e-mail exists.</para></summary>
		/// <param name="_strEmail"><para>An e-mail to check.</para></param>
		/// <returns><para>Returns true if the user exists; false - otherwise.</para></returns>
		/// <seealso cref="ValviNixClientInst.EmailExistsAsync"/>
		public static async Task<bool> EmailExistsAsync(this IAuthClient authClient, string _strEmail)
		{
			// Sends the e-mail through the same GetUserRequest used for user names.
			var resGet = await authClient.ExecuteAsync(new GetUserRequest(_strEmail));
			return resGet.ResultCode != GetUserResultType.NOTFOUND;
		}


		/// <summary><para>Asynchronously checks if an e-mail exists.</para></summary>
		/// <param name="_strEmail"><para>An e-mail to check.</para></param>
		/// <param name="_strOkUser"><para>An user name to ignore if the __strEmail__ exists there.</para></param>
		/// <returns><para>Returns true if the user exists; false - otherwise.</para></returns>
		/// <remarks>
		/// <para>If the __strEmail__ exists in user data whose username is equal to the __strOkUser__, the method returns false.</para>
		/// <para>Needed for the update account.</para>
		/// </remarks>
		/// <seealso cref="ValviNixClientInst.EmailExistsAsync"/>
		public static async Task<bool> EmailExistsAsync(this IAuthClient authClient, string _strEmail, string _strOkUser)
		{
			var resGet = await authClient.ExecuteAsync(new GetUserRequest(_strEmail));
			// The name comparison is ordinal and case-sensitive, unlike the admin overload below.
			return resGet.ResultCode != GetUserResultType.NOTFOUND && resGet.User != _strOkUser;
		}

		/// <summary><para>Admin version of e-mail checker</para></summary>
		/// <param name="_strEmail"><para>An e-mail to check.</para></param>
		/// <param name="_strAdminToken"><para>An administrator token.</para></param>
		/// <param name="_strOkUser"><para>An user name to ignore if the __strEmail__ exists there.</para></param>
		/// <returns><para>Returns true if the user exists; false - otherwise.</para></returns>
		/// <remarks>
		/// <para>If the __strEmail__ exists in user data whose username is equal to the __strOkUser__, the method returns false.</para>
		/// <para>Needed for the update account.</para>
		/// </remarks>
		/// <seealso cref="ValviNixClientInst.EmailExistsAsync"/>
		public static async Task<bool> EmailExistsAsync(this IAuthClient authClient, string _strAdminToken, string _strEmail, string _strOkUser)
		{
			var resGet = await authClient.ExecuteAsync(new AdminFindUsersRequest(_strEmail, _strAdminToken));
			// False when there are no matches, or the only match is _strOkUser ignoring case. Two
			// or more matches give true even if one of them is _strOkUser.
			return resGet.Users.Length != 0 && !(resGet.Users.Length==1 && resGet.Users[0].Equals(_strOkUser, StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary><para>Asynchronously assigns a user language in an authentication server's database.</para></summary>
		/// <param name="_user"><para>A name of the client user whose language is changing.</para></param>
		/// <param name="_token"><para>A Token of the client user whose language is changing.</para></param>
		/// <param name="_lang"><para>A new language to assign.</para></param>
		public static async Task SetUserLangAsync(this IAuthClient authClient, string _user, string _token, string _lang)
		{
			// Reads the current user data first, so SetUserRequest is built from it and only Lang
			// changes.
			var resGet = await authClient.ExecuteAsync(new GetUserRequest(_user, _token));
			var reqSetLang = new SetUserRequest(_token, resGet)
			{
				Lang = _lang
			};
			await authClient.ExecuteAsync(reqSetLang);
		}

		/// <summary><para>Asynchronously obtains multiple users data from an authentication server.</para></summary>
		/// <param name="_user"><para>A name of the client user who obtains user data.</para></param>
		/// <param name="_token"><para>A Token of the client user who obtains user data.</para></param>
		/// <param name="_users"><para>An array of usernames which data we want to obtain.</para></param>
		/// <returns><para>Returns an array of user data.</para></returns>
		public static async Task<UserData[]> GetMultUsersPagedAsync(this IAuthClient authClient, string _user, string _token, string[] _users)
		{
			var res = new List<UserData>();
			// Sends the names in pages of PAGE_SIZE. For 250 names that is three requests of 100,
			// 100 and 50; an empty array sends none and returns an empty array.
			for (int pos = 0; pos < _users.Count(); pos += PAGE_SIZE)
			{
				var uc = _users.Skip(pos).Take(PAGE_SIZE).ToArray();
				var resFullInfo = await authClient.ExecuteAsync(new AdminMultiGetUsersRequest(_user, _token) { Users = uc });
				res.AddRange(resFullInfo.Users);
			}
			return res.ToArray<UserData>();
		}

		/// <summary><para>Timeless version of user password validation.</para></summary>
		/// <param name="_userName"><para>A username whose user password should be validated.</para></param>
		/// <param name="_oldPwd"><para>A user password to validate.</para></param>
		/// <returns><para>Returns true if password is correct; false - otherwise.</para></returns>
		public static async Task<bool> ValidateAsync(this IAuthClient authClient, string _userName, string _oldPwd)
		{
			var respElem = await authClient.ExecuteAsync(new LoginRequest(_userName, _oldPwd));
			return respElem.ResultCode == LoginResultType.OK;
		}

		/// <summary><para>Asynchronously validates a user password.</para></summary>
		/// <para>Does not receive a user token.</para>
		/// <param name="_userName"><para>A username whose user password should be validated.</para></param>
		/// <param name="_oldPwd"><para>A user password to validate.</para></param>
		/// <returns><para>Returns __LoginResultType.OK__ if password is correct; another constant - otherwise.</para></returns>
		public static async Task<LoginResultType> LoginValidateAsync(this IAuthClient authClient, string _userName, string _oldPwd)
		{
			var respElem = await authClient.ExecuteAsync(new LoginRequest(_userName, _oldPwd));
			return respElem.ResultCode;
		}

		/// <summary><para>Asynchronously gets a token of the client user.</para></summary>
		/// <param name="_userName"><para>A username of the client user.</para></param>
		/// <param name="_pwd"><para>A user password of the client user.</para></param>
		/// <returns><para>Returns a token if log-in procedure was successful; null - otherwise.</para></returns>
		public static async Task<string> GetLoginTokenAsync(this IAuthClient authClient, string _userName, string _pwd)
		{
			var respElem = await authClient.ExecuteAsync(new LoginRequest(_userName, _pwd));
			return respElem.Token;
		}

		/// <summary><para>Synchronously gets a token of the client user.</para></summary>
		/// <param name="_userName"><para>A username of the client user.</para></param>
		/// <param name="_pwd"><para>A user password of the client user.</para></param>
		/// <returns><para>Returns a token if log-in procedure was successful; null - otherwise.</para></returns>
		public static string GetLoginToken(this IAuthClient authClient, string _userName, string _pwd)
		{
			var respElem = authClient.Execute(new LoginRequest(_userName, _pwd));
			return respElem.Token;
		}
		/// <summary>
		/// The subscription type and new expiry returned by a successful ExtendMembershipSerial.
		/// </summary>
		public class Extention
		{
			internal Extention(AccountSubscriptionType _type, DateTime _dt)
			{
				Type = _type;
				Expiry = _dt;
			}
			public DateTime Expiry { get; }
			public AccountSubscriptionType Type { get; }
		}

		/// <summary><para>Asynchronously extends a subscription of the client user with a number of months set by a serial number.</para></summary>
		/// <param name="strUser"><para>A username of the client user whose subscription should be extended.</para></param>
		/// <param name="strToken"><para>A Token of the client user whose subscription should be extended.</para></param>
		/// <param name="strSN"><para>A serial number.</para></param>
		/// <returns><para>Returns a new expire subscription date if whole operation succeeds; null - otherwise.</para></returns>
		public static async Task<Extention> ExtendMembershipSerial(this IAuthClient authClient, string strUser, string strToken, string strSN)
		{
			var reqSNtoExt = new EnterLegacySnRequest(strUser, strToken) { SN = strSN };
			// Read before the serial number is entered, so the old expiry can be compared with the
			// new one.
			var resGetOld = await authClient.ExecuteAsync(new GetUserRequest(strUser, strToken));
			var resp = await authClient.ExecuteAsync(reqSNtoExt);
			// The admin token comes from a new ValviNixClientInst, not the authClient passed in; it
			// is used only for the log entries.
			var strAdmin = await CreateAdminTokenAsync(new ValviNixClientInst());
			// A serial number accepted with zero days is treated as a failure.
			if (resp.ResultCode == SubmitSNResultType.OK && resp.Days > 0)
			{
				var resGet = await authClient.ExecuteAsync(new GetUserRequest(strUser, strToken));
				var subtype = (resp.Premium ? AccountSubscriptionType.PREMIUM : AccountSubscriptionType.BASIC);
				var sub = resGet.ValidSubscriptions.FirstOrDefault(_s => _s.Type == subtype);
				var subOld = resGetOld.ValidSubscriptions.FirstOrDefault(_s => _s.Type == subtype);
				if (sub != null)
				{
					var dtExpiry = sub.Expiry;
					// With no earlier subscription of this type, the new expiry only has to be
					// later than now.
					var dtOldExpiry = DateTime.Now;
					if(subOld != null)
					{
						dtOldExpiry = subOld.Expiry;
					}
					// Success needs the expiry to have actually moved later. Otherwise it falls
					// through, logs an error and returns null.
					if(dtExpiry > dtOldExpiry)
					{
						await authClient.InfoAsync(strAdmin, strUser, string.Format("extended sn={0} type={1} days={2}", strSN, subtype, resp.Days));
						return new Extention(subtype, dtExpiry);
					}
				}
			}
			await authClient.ErrorAsync(strAdmin, strUser, string.Format("failed sn={0} resp={1}", strSN, resp.ResultCode));
			return null;
		}

		/// <summary>
		/// Returns the ducats credited by the serial number, or 0 on any failure. Each outcome is
		/// also written to the server log.
		/// </summary>
		public static async Task<int> ExtendDucatsSerial(this IAuthClient authClient, string strUser, string strToken, string strSN)
		{
			var reqSNtoExt = new EnterDucatsSNRequest(strUser, strToken) { SN = strSN };
			var resp = await authClient.ExecuteAsync(reqSNtoExt);
			var strAdmin = await CreateAdminTokenAsync(authClient);
			if (resp.ResultCode == SubmitSNResultType.OK)
			{
				await authClient.InfoAsync(strAdmin, strUser, string.Format("+{0} ducats sn={1}", resp.ducats, strSN));
				return resp.ducats;
			}
			else
			{
				await authClient.ErrorAsync(strAdmin, strUser, string.Format("failed ducats sn={0}", strSN));
				return 0;
			}
		}

		public static async Task<bool> AddDucats(this IAuthClient authClient, string _strAdminToken, string _strUser, int _ducats, string _subject)
		{
			var adduc = new AdminAddDucatsRequest(_strUser, _strAdminToken) { Ducats = _ducats, Subject = _subject };
			var resAdd = await authClient.ExecuteAsync(adduc);
			return resAdd.ResultCode == DucatsTransactionResultType.OK;
		}

		/// <summary>
		/// The from, to and comment strings go through ValviNixClient.EncodeAndBase64 before sending;
		/// the amount is split into ducat and cent fields.
		/// </summary>
		public static DucatsTransactionResult2 RequestDucatsTransaction(
			this IAuthClient authClient,
			string user, 
			string token, 
			int tcmd,
			string from,
			string to,
			string comment,
			Ducats ducats,
			int transid
			)
		{
			return authClient.Execute(
				new DucatsTransactionRequest(user, token)
				{
					tcmd = tcmd,
					from = ValviNixClient.EncodeAndBase64(from),
					to = ValviNixClient.EncodeAndBase64(to),
					comment = ValviNixClient.EncodeAndBase64(comment),
					ducat = ducats.Ducat,
					cent = ducats.Cents,
					transid = transid
				}
			);
		}
		public static async Task<DucatsTransactionResult2> RequestDucatsTransactionAsync(
			this IAuthClient authClient,
			string user,
			string token,
			int tcmd,
			string from,
			string to,
			string comment,
			Ducats ducats,
			int transid
			)
		{
			return await authClient.ExecuteAsync(
				new DucatsTransactionRequest(user, token)
				{
					tcmd = tcmd,
					from = ValviNixClient.EncodeAndBase64(from),
					to = ValviNixClient.EncodeAndBase64(to),
					comment = ValviNixClient.EncodeAndBase64(comment),
					ducat = ducats.Ducat,
					cent = ducats.Cents,
					transid = transid
				}
			);
		}

		public static Task<bool> InfoAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg)
		{
			return authClient.LogAsync(_strAdminToken, _strUser, _strMsg, LogEventType.INFO);
		}

		public static Task<bool> DebugAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg)
		{
			return authClient.LogAsync(_strAdminToken, _strUser, _strMsg, LogEventType.DEBUG);
		}

		public static Task<bool> WarningAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg)
		{
			return authClient.LogAsync(_strAdminToken, _strUser, _strMsg, LogEventType.WARNING);
		}
		public static Task<bool> ErrorAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg)
		{
			return authClient.LogAsync(_strAdminToken, _strUser, _strMsg, LogEventType.ERROR);
		}
		public static Task<bool> CriticalAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg)
		{
			return authClient.LogAsync(_strAdminToken, _strUser, _strMsg, LogEventType.CRITICAL);
		}

		/// <summary>
		/// Returns true only when the server reports LogResultType.OK for the entry.
		/// </summary>
		public static async Task<bool> LogAsync(this IAuthClient authClient, string _strAdminToken, string _strUser, string _strMsg, LogEventType _eventType)
		{
			var reqAddMembership = new AdminLogRequest(_strUser, _strAdminToken)
			{
				Type = _eventType,
				Message = _strMsg
			};
			var resAddMembership = await authClient.ExecuteAsync(reqAddMembership);
			return resAddMembership.ResultCode == LogResultType.OK;
		}

		public static async Task<bool> AddSubscription(this IAuthClient authClient, string _strAdminToken, string _strUser, Subscription _sub)
		{
			var type = _sub.Type;
			var ar = _sub.AutoRenewal;
			var days = _sub.Days;
			return await AddSubscription(authClient, _strAdminToken, _strUser, type, days, ar);
		}

		/// <summary>Asynchronously adds a subscription.</summary>
		/// <param name="_strUser">A user name of the client user whose membership should be extended.</param>
		/// <param name="_strAdminToken">An administrator token.</param>
		/// <param name="type">An account membership type.</param>
		/// <param name="days">A number of days to add.</param>
		/// <param name="autoRenewal">An autorenewal boolean: true - enabled; false - disabled.</param>
		/// <returns>Returns true if the number of days to extend a subscription was accepted by an auth server; false - otherwise.</returns>
		public static async Task<bool> AddSubscription(this IAuthClient authClient, string _strAdminToken, string _strUser, AccountSubscriptionType type, int days, bool autoRenewal)
		{
			// Any exception, including from the debug log call, is written to log4net and turned
			// into false. Callers cannot tell a failure from a rejection.
			try
			{
				await authClient.LogAsync(_strAdminToken, _strUser, "add membership: " + _strUser + " / " + type.ToString() + " / " + autoRenewal.ToString() + " / " + days.ToString(), LogEventType.DEBUG);
				var reqAddSubscr = new AdminExtendSubscriptionRequest(_strUser, _strAdminToken)
				{
					Type = type,
					AutoRenewal = autoRenewal,
					Days = days,
				};
				var resAddSubscr = await authClient.ExecuteAsync(reqAddSubscr);
				return resAddSubscr.ResultCode == SubscriptionResultType.OK;
			}
			catch
			{
				log4net.LogManager.GetLogger(typeof(ValviNixClient)).Debug("add membership: failed!! - " + _strUser + " / " + type.ToString() + " / " + autoRenewal.ToString() + " / " + days.ToString());
				return false;
			}
		}

		public static async Task<bool> SetSubscription(this IAuthClient authClient, string _strAdminToken, string _strUser, ValviNix.Messages.Subscription _sub)
		{
			var type = _sub.Type;
			var ar = _sub.AutoRenewal;
			var days = _sub.Days;
			var exp = _sub.Expiry;
			return await SetSubscription(authClient, _strAdminToken, _strUser, type, exp, days, ar);
		}

		/// <summary>Asynchronously sets a subscription.</summary>
		/// <param name="_strUser">A user name of the client user whose membership should be extended.</param>
		/// <param name="_strAdminToken">An administrator token.</param>
		/// <param name="type">An account membership type.</param>
		/// <param name="days">A number of days to add.</param>
		/// <param name="autoRenewal">An autorenewal boolean: true - enabled; false - disabled.</param>
		/// <returns>Returns true if the number of days to extend a subscription was accepted by an auth server; false - otherwise.</returns>
		private static async Task<bool> SetSubscription(this IAuthClient authClient, string _strAdminToken, string _strUser, AccountSubscriptionType type, DateTime expiry, int days, bool autoRenewal)
		{
			var reqSetSubscr = new AdminSetSubscriptionRequest(_strUser, _strAdminToken)
			{
				Type = type,
				Expiry = expiry,
				Days = days,
				AutoRenewal = autoRenewal,
			};
			var resSetSubscr = await authClient.ExecuteAsync(reqSetSubscr);
			return resSetSubscr.ResultCode == SubscriptionResultType.OK;
		}

		/// <summary>Asynchronously ends a subscription.</summary>
		/// <param name="_strUser">A user name of the client user whose membership should be extended.</param>
		/// <param name="_strAdminToken">An administrator token.</param>
		/// <param name="type">An account membership type.</param>
		/// <returns>Returns true if the number of days to extend a subscription was accepted by an auth server; false - otherwise.</returns>
		public static async Task<bool> EndSubscription(this IAuthClient authClient, string _strAdminToken, string _strUser, AccountSubscriptionType type)
		{
			var reqEndSubscr = new AdminEndSubscriptionRequest(_strUser, _strAdminToken)
			{
				Type = type,
			};
			var resEndSubscr = await authClient.ExecuteAsync(reqEndSubscr);
			return resEndSubscr.ResultCode == SubscriptionResultType.OK;
		}

		/// <summary>
		/// Asynchronously extends a subscription.
		/// </summary>
		public static async Task<bool> CompleteExtentionAsync(
			this IAuthClient authClient,
			string _strAdminToken,
			string _strUser,
			AccountSubscriptionType _type,
			int _days,
			bool _autoRenew,
			bool forceextention = false
			)
		{
			// Only types for which IsCommon() is true are added; others are logged and refused.
			// forceextention is not used.
			if (!_type.IsCommon())
			{
				log4net.LogManager.GetLogger(typeof(ValviNixClient)).Debug("set membership unusual type - failed: " + _type.ToString());
				await authClient.LogAsync(_strAdminToken, _strUser, "set membership unusual type - failed: " + _type.ToString(), LogEventType.DEBUG);
				return false;
			}
			return await authClient.AddSubscription(_strAdminToken, _strUser, _type, _days, _autoRenew);
		}

		/// <summary>A checker if a user account can be converted from BASIC to PREMIUM.</summary>
		/// <param name="_user">An output of GetUser, GetMultiUsers or AdminFindUsers.</param>
		/// <returns>Returns true if a user account can be converted from BASIC to PREMIUM; false - otherwise.</returns>
		public static bool CanConvert(GetUserResult _user)
		{
			return CanConvert(_user.ValidSubscriptions);
		}

		/// <summary>A checker if a set of subscriptions can be converted from BASIC to PREMIUM.</summary>
		/// <param name="_arrSubscrs">Valid subscriptions of a user account.</param>
		/// <returns>Returns true if the subscriptions can be converted from BASIC to PREMIUM; false - otherwise.</returns>
		public static bool CanConvert(Subscription[] _arrSubscrs)
		{
			var subPremium = _arrSubscrs.FirstOrDefault(_s => _s.Type == AccountSubscriptionType.PREMIUM);
			var subBasic = _arrSubscrs.FirstOrDefault(_s => _s.Type == AccountSubscriptionType.BASIC);
			if (subPremium != null)
			{
				return false;
			}
			if (subBasic == null)
			{
				return false;
			}
			// An auto-renewing BASIC subscription is always convertible. Otherwise it must expire
			// more than MIN_DAYS_TO_CONVERT days after today.
			if (!subBasic.AutoRenewal)
			{
				return subBasic.Expiry > DateTime.Today.AddDays(MIN_DAYS_TO_CONVERT);
			}
			return true;
		}

		/// <summary>Converts the durations of a membership from BASIC to PREMIUM.</summary>
		public static int GetConvertedDays(int _cntDays)
		{
			_cntDays = Math.Min(MAX_DAYS_TO_CONVERT, _cntDays);
			// Two thirds, rounded down by integer division: 90 days gives 60, 100 gives 66, and
			// 2000 is first capped to 1095 and gives 730.
			return 2 * _cntDays / 3;
		}

		/// <summary>Converts expiry date of a membership from BASIC to PREMIUM.</summary>
		public static DateTime GetConvertedExpiry(GetUserResult _resUser, out DateTime _dtOld)
		{
			// DateTime.MinValue in both outputs means there is no BASIC subscription.
			_dtOld = DateTime.MinValue;
			var subBasic = _resUser.ValidSubscriptions.FirstOrDefault(_s => _s.Type == AccountSubscriptionType.BASIC);
			if (subBasic == null)
			{
				return DateTime.MinValue;
			}
			DateTime dtNewExpiry = GetConvertedExpiry(subBasic.Expiry);
			_dtOld = subBasic.Expiry;
			return dtNewExpiry;
		}

		/// <summary>Converts expiry date of a membership from BASIC to PREMIUM.</summary>
		public static DateTime GetConvertedExpiry(DateTime _dt)
		{
			// Partial days round up: an expiry 10.2 days away counts as 11 days and gives today
			// plus 7.
			int iDaysOld = (int)Math.Ceiling(_dt.Subtract(DateTime.Today).TotalDays);
			int iDaysNew = GetConvertedDays(iDaysOld);
			return DateTime.Today.AddDays(iDaysNew);
		}

		public static async Task<bool> ConvertAsync(this IAuthClient authClient, string _strAdminToken, string _strUser)
		{
			var resGet = await authClient.ExecuteAsync(new AdminGetUserRequest(_strUser, _strAdminToken));
			if (!CanConvert(resGet))
			{
				return false;
			}
			var subBasic = resGet.ValidSubscriptions.FirstOrDefault(_s => _s.Type == AccountSubscriptionType.BASIC);
			DateTime dtNewExpiry = GetConvertedExpiry(subBasic.Expiry);
			bool bAutoRenew = subBasic.AutoRenewal;
			// BASIC is ended first, then PREMIUM is set. The results of both calls are ignored, so
			// true does not confirm that either was accepted.
			await authClient.SetSubscription(_strAdminToken, _strUser, AccountSubscriptionType.BASIC,
				DateTime.Today, 0, false);
			await authClient.SetSubscription(_strAdminToken, _strUser, 
				AccountSubscriptionType.PREMIUM, dtNewExpiry,
				days: subBasic.Days, autoRenewal: bAutoRenew);
			await authClient.InfoAsync(_strAdminToken, _strUser, 
				String.Format("User Converted BASIC {0:d} to PREMIUM {1:d}", subBasic.Expiry, dtNewExpiry));
			return true;
		}

		/// <summary>
		/// Asynchronously verifies if a client user's token is valid.
		/// </summary>
		/// <param name="user">A call signature username.</param>
		/// <param name="token">A call signature account token.</param>
		/// <returns>Result of VerifyRequest command.</returns>
		public static Task<VerifyResult> VerifyTokenAsync(this IAuthClient authClient, string user, string token)
		{
			return authClient.ExecuteAsync(new VerifyRequest(user, token));
		}

		/// <summary>
		/// Asynchronously verifies if a ticket is valid.
		/// </summary>
		/// <param name="ticket">A call signature.</param>
		/// <returns>Result of VerifyRequest command.</returns>
		public static Task<VerifyResult> VerifyTokenAsync(this IAuthClient authClient, ValviNixTicket ticket)
		{
			return authClient.VerifyTokenAsync(ticket.User, ticket.Token);
		}

		/// <summary>Asynchronously checks the administrator's status of a specific user.</summary>
		/// <param name="user"><para>The username of the client user to query.</para></param>
		/// <returns><para>Returns true if the user is an administrator; false - otherwise.</para></returns>
		public static async Task<bool> IsAdminAsync(this IAuthClient authClient, string user)
		{
			// A null or empty name gives false without a server call.
			if (string.IsNullOrEmpty(user))
				return false;

			GetUserResult user_result = await authClient.ExecuteAsync(
				new GetUserRequest(user));

			if (user_result == null)
				return false;

			return user_result.Admin;
		}

		/// <summary>
		/// Asynchronously checks the administrator's status of a specific user.
		/// </summary>
		/// <param name="ticket">The call signature of the client user to query.</param>
		/// <returns>Returns true if the user is an administrator; false - otherwise.</returns>
		public static async Task<bool> IsAdminAsync(this IAuthClient authClient, ValviNixTicket ticket)
		{
			// A null ticket gives a null user, so the result is false instead of an exception.
			return await authClient.IsAdminAsync(ticket?.User);
		}

		/// <summary>
		/// Asynchronously gets user details while not logged in.
		/// </summary>
		/// <param name="user">A username of the client user to query.</param>
		/// <returns>Result of GetUserRequest command.</returns>
		public static Task<GetUserResult> GetUserAsync(this IAuthClient authClient, string user)
		{
			return authClient.ExecuteAsync(new GetUserRequest(user));
		}
		/// <summary>
		/// Asynchronously gets user details while logged in.
		/// </summary>
		/// <param name="user">A username of the client user for call signature.</param>
		/// <param name="token">An account token for call signature.</param>
		/// <returns>Result of GetUserRequest command</returns>
		public static Task<GetUserResult> GetUserAsync(this IAuthClient authClient, string user, string token)
		{
			return authClient.ExecuteAsync(new GetUserRequest(user, token));
		}
		/// <summary>
		/// Asynchronously gets user details while logged in.
		/// </summary>
		/// <param name="ticket">A call signature.</param>
		/// <returns>Result of GetUserRequest command</returns>
		public static Task<GetUserResult> GetUserAsync(this IAuthClient authClient, ValviNixTicket ticket)
		{
			return authClient.GetUserAsync(ticket.User, ticket.Token);
		}

		/// <summary>
		/// Asynchronously logins a user.
		/// </summary>
		/// <param name="user">A username of the client user.</param>
		/// <param name="password">An account password.</param>
		/// <returns>Result of LoginRequest command.</returns>
		public static Task<LoginResult> LoginAsync(this IAuthClient authClient, string user, string password)
		{
			return authClient.ExecuteAsync(new LoginRequest(user, password));
		}

	}
}
