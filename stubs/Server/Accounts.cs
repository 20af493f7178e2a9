// Stand-in for the account service that 003's ValviNixClientInst calls (VALVINIX_URL points it at /users here): not the
// real service. It answers the 003 requests plainly from data/users.json (users with password, e-mail, admin flag,
// subscriptions, ducats, credit cards) and writes every change back there. A token is <hex of the user>.<expiry>.<HMAC>
// with the key in data/token.key (made on first use), so it still verifies after a restart and holds no '_'. It knows no
// serial numbers, so every one is refused; only the admin requests change subscriptions and ducats.
// Other areas use Accounts.Store(dataDir): UserOf(token), IsPremium, Ducats, Debit.
using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using ValviNix.Messages;

namespace StandIn;

public static class Accounts
{
    static readonly ConcurrentDictionary<string, AccountStore> stores = new();

    /// <summary>The account store over the data files in <paramref name="dataDir"/>, one per directory.</summary>
    public static AccountStore Store(string dataDir) => stores.GetOrAdd(Path.GetFullPath(dataDir), d => new AccountStore(d));

    public static void Map(WebApplication app, string dataDir)
    {
        var store = Store(dataDir);
        app.MapGet("/users", (HttpRequest req) => store.Answer(req.Query));
    }
}

/// <summary>One account as it stands in users.json.</summary>
public class Account
{
    public string User { get; set; } = "";
    public string Password { get; set; } = "";
    public string Email { get; set; } = "";
    public string Lang { get; set; } = "";
    public bool Admin { get; set; }
    public decimal Ducats { get; set; }
    public List<Subscription> Subscriptions { get; set; } = new();
    public List<CreditCard> Cards { get; set; } = new();

    public Subscription[] Valid() => Subscriptions.Where(s => s.Expiry > DateTime.UtcNow).ToArray();
}

public class AccountStore
{
    static readonly JsonSerializerOptions jsonOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() },
    };
    static readonly TimeSpan tokenLifetime = TimeSpan.FromDays(30);

    readonly string usersFile, logFile;
    readonly byte[] key;
    readonly List<Account> accounts;
    readonly Dictionary<int, (string Payer, string? To, decimal Amount)> pending = new();

    public AccountStore(string dataDir)
    {
        usersFile = Path.Combine(dataDir, "users.json");
        logFile = Path.Combine(dataDir, "accounts.log");
        accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(usersFile), jsonOptions)!;
        string keyFile = Path.Combine(dataDir, "token.key");
        if (!File.Exists(keyFile))
            File.WriteAllText(keyFile, Convert.ToHexString(RandomNumberGenerator.GetBytes(32)));
        key = Convert.FromHexString(File.ReadAllText(keyFile).Trim());
    }

    /// <summary>The user a valid, unexpired token was given to, or null.</summary>
    public string? UserOf(string? token)
    {
        var parts = (token ?? "").Split('.');
        if (parts.Length != 3 || !long.TryParse(parts[1], out long expiry) || expiry < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            return null;
        try
        {
            string user = Encoding.UTF8.GetString(Convert.FromHexString(parts[0]));
            bool ok = CryptographicOperations.FixedTimeEquals(Convert.FromHexString(parts[2]), Sign(user, expiry));
            lock (this)
                return ok ? Find(user)?.User : null;
        }
        catch (FormatException)
        {
            return null;
        }
    }

    public bool IsPremium(string user)
    {
        lock (this)
            return Find(user) is Account a && Get(a).IsPremium();
    }

    public decimal Ducats(string user)
    {
        lock (this)
            return Find(user)?.Ducats ?? 0;
    }

    /// <summary>Takes <paramref name="amount"/> ducats from the user; false, and nothing taken, if there are not enough.</summary>
    public bool Debit(string user, decimal amount)
    {
        lock (this)
        {
            var a = Find(user);
            if (a == null || amount < 0 || a.Ducats < amount)
                return false;
            a.Ducats -= amount;
            Save();
            return true;
        }
    }

    public IResult Answer(IQueryCollection q)
    {
        string cmd = q["cmd"].ToString();
        if (cmd == "userpic")
            return Results.NotFound();  // no pictures are kept here
        object res;
        lock (this)
        {
            res = cmd switch
            {
                "login" => Login(q, false),
                "adminlogin" => Login(q, true),
                "verify" => Verify(q),
                "get" => GetUser(q),
                "admingetuser" => AdminGetUser(q),
                "adminfindusers" => FindUsers(q),
                "adminmultigetusers" => MultiGetUsers(q),
                "setuser" => SetUser(q),
                "adminsetvalidatedcard" => SetValidatedCard(q),
                "enterlegacysn" or "enterducatssn" => Code(new SubmitSNResult(), Caller(q) == null ? SubmitSNResultType.ERROR : SubmitSNResultType.INVALID),
                "adminaddducats" => AddDucats(q),
                "ducatstransaction" => Transaction(q),
                "adminlog" => Log(q),
                "adminextendsubscription" or "adminsetsubscription" or "adminendsubscription" => ChangeSubscription(cmd, q),
                _ => new TGenericResult<ResultTypeCode> { Result = "unknown cmd" },
            };
        }
        using var ms = new MemoryStream();
        new DataContractJsonSerializer(res.GetType()).WriteObject(ms, res);
        return Results.Text(Encoding.UTF8.GetString(ms.ToArray()), "application/json");
    }

    LoginResult Login(IQueryCollection q, bool admin)
    {
        var a = Find(q["user"]);
        var code = a == null ? LoginResultType.NOTFOUND
            : a.Password != q["password"] ? LoginResultType.PASSWORD_WRONG
            : admin && !a.Admin ? LoginResultType.NO_ADMIN
            : LoginResultType.OK;
        var res = new LoginResult();
        if (code == LoginResultType.OK)
        {
            res.User = a!.User;
            res.Token = Token(a.User);
        }
        return Code(res, code);
    }

    VerifyResult Verify(IQueryCollection q)
    {
        var a = Caller(q);
        return Code(new VerifyResult(), a == null ? VerifyResultType.ILLEGAL_TOKEN : a.Admin ? VerifyResultType.OK_ADMIN : VerifyResultType.OK);
    }

    GetUserResult GetUser(IQueryCollection q)
    {
        if (!string.IsNullOrEmpty(q["token"]))
            return Caller(q) is Account a ? Get(a) : Code(new GetUserResult(), GetUserResultType.NONE, "invalid token");
        return Find(q["user"]) is Account b ? Get(b) : Code(new GetUserResult(), GetUserResultType.NOTFOUND);
    }

    GetUserResult AdminGetUser(IQueryCollection q)
    {
        if (Admin(q) == null)
            return Code(new GetUserResult(), GetUserResultType.NONE, "invalid admin token");
        return Find(q["user"]) is Account a ? Get(a) : Code(new GetUserResult(), GetUserResultType.NOTFOUND);
    }

    FindUsersResult FindUsers(IQueryCollection q)
    {
        if (Admin(q) == null)
            return Code(new FindUsersResult { Users = [] }, GetUserResultType.NONE, "invalid admin token");
        var users = accounts.Where(a => a.Email.Equals(q["email"].ToString(), StringComparison.OrdinalIgnoreCase)).Select(a => a.User).ToArray();
        return Code(new FindUsersResult { Users = users }, users.Length > 0 ? GetUserResultType.OK : GetUserResultType.NOTFOUND);
    }

    MultiGetUsersResult MultiGetUsers(IQueryCollection q)
    {
        if (Caller(q) is not { Admin: true })
            return Code(new MultiGetUsersResult { Users = [] }, GetUserResultType.NONE, "invalid admin token");
        var users = q["users"].Select(Find).OfType<Account>()
            .Select(a => new UserData { User = a.User, Email = a.Email, Admin = a.Admin, ValidSubscriptions = a.Valid() }).ToArray();
        return Code(new MultiGetUsersResult { Users = users }, GetUserResultType.OK);
    }

    UpdateAccountResult SetUser(IQueryCollection q)
    {
        var a = Caller(q);
        if (a == null)
            return Code(new UpdateAccountResult(), UpdateAccountResultType.NOT_FOUND);
        if (!string.IsNullOrEmpty(q["email"]))
            a.Email = q["email"].ToString();
        if (q.ContainsKey("lang"))
            a.Lang = q["lang"].ToString();
        Save();
        return Code(new UpdateAccountResult(), UpdateAccountResultType.OK);
    }

    CreditCardsResult SetValidatedCard(IQueryCollection q)
    {
        if (Admin(q) == null || Find(q["user"]) is not Account a)
            return Code(new CreditCardsResult { CreditCards = [] }, ResultTypeCode.NONE);
        var card = a.Cards.FirstOrDefault(c => c.ID == Int(q, "id"));
        if (card == null)
            return Code(new CreditCardsResult { CreditCards = a.Cards.ToArray() }, ResultTypeCode.NONE, "no such card");
        card.Validated = bool.Parse(q["validated"]!);
        Save();
        return Code(new CreditCardsResult { CreditCards = a.Cards.ToArray() }, ResultTypeCode.OK);
    }

    DucatsTransactionResult AddDucats(IQueryCollection q)
    {
        if (Admin(q) == null)
            return Code(new DucatsTransactionResult(), DucatsTransactionResultType.ERROR, "invalid admin token");
        if (Find(q["user"]) is not Account a)
            return Code(new DucatsTransactionResult(), DucatsTransactionResultType.INVALID_RECEIVER);
        a.Ducats += Int(q, "ducats");
        Save();
        return Code(new DucatsTransactionResult(), DucatsTransactionResultType.OK);
    }

    /// <summary>
    /// tcmd 1 prepares transaction transid (the payer must hold the amount), 2 commits it (moves the ducats), 3 rolls
    /// it back, 4 only reads the balance. The reply carries the payer's balance.
    /// </summary>
    DucatsTransactionResult2 Transaction(IQueryCollection q)
    {
        var res = new DucatsTransactionResult2();
        var caller = Caller(q);
        if (caller == null)
            return Code(res, DucatsTransactionResultType2.TRANSACTIONANSWER_PAYMENT_REJECTED, "invalid token");
        string from = Base64(q["from"]), to = Base64(q["to"]);
        var payer = from == "" ? caller : Find(from);
        if (payer == null)
            return Code(res, DucatsTransactionResultType2.TRANSACTIONANSWER_NO_SENDER);
        if (payer != caller && !caller.Admin)
            return Code(res, DucatsTransactionResultType2.TRANSACTIONANSWER_PAYMENT_REJECTED);
        int transid = Int(q, "transid");
        var code = DucatsTransactionResultType2.TRANSACTIONANSWER_SUCCEEDED;
        switch (Int(q, "tcmd"))
        {
            case 1:
                decimal amount = Int(q, "ducat") + Int(q, "cent") / 100m;
                if (to != "" && Find(to) == null)
                    code = DucatsTransactionResultType2.TRANSACTIONANSWER_NO_RECEIVER;
                else if (amount < 0 || payer.Ducats < amount)
                    code = DucatsTransactionResultType2.TRANSACTIONANSWER_NOT_ENOUGH_CREDITS;
                else
                    pending[transid] = (payer.User, to == "" ? null : to, amount);
                break;
            case 2:
            case 3:
                if (!pending.TryGetValue(transid, out var t) || t.Payer != payer.User)
                    code = DucatsTransactionResultType2.TRANSACTIONANSWER_UNKNOWN_TRANSACTIONID;
                else if (Int(q, "tcmd") == 3)
                    pending.Remove(transid);
                else if (payer.Ducats < t.Amount)
                    code = DucatsTransactionResultType2.TRANSACTIONANSWER_NOT_ENOUGH_CREDITS;
                else
                {
                    pending.Remove(transid);
                    payer.Ducats -= t.Amount;
                    if (t.To != null && Find(t.To) is Account receiver)
                        receiver.Ducats += t.Amount;
                    Save();
                }
                break;
            case 4:
                break;
            default:
                code = DucatsTransactionResultType2.TRANSACTIONANSWER_PAYMENT_REJECTED;
                break;
        }
        res.ducat = (int)Math.Floor(payer.Ducats);
        res.cent = (int)((payer.Ducats - res.ducat) * 100);
        return Code(res, code);
    }

    LogResult Log(IQueryCollection q)
    {
        if (Admin(q) == null)
            return Code(new LogResult(), LogResultType.NONE, "invalid admin token");
        if (Find(q["user"]) is not Account a)
            return Code(new LogResult(), LogResultType.NOTFOUND);
        File.AppendAllText(logFile, $"{DateTime.UtcNow:o} {a.User} {(LogEventType)Int(q, "type")} {q["message"]}\n");
        return Code(new LogResult(), LogResultType.OK);
    }

    SubscriptionResult ChangeSubscription(string cmd, IQueryCollection q)
    {
        if (Admin(q) == null)
            return Code(new SubscriptionResult(), SubscriptionResultType.INVALID_SECRET);
        var a = Find(q["user"]);
        var type = (AccountSubscriptionType)Int(q, "type");
        var sub = a?.Subscriptions.FirstOrDefault(s => s.Type == type);
        if (a == null || (cmd == "adminendsubscription" && sub == null))
            return Code(new SubscriptionResult(), SubscriptionResultType.ERROR);
        if (cmd == "adminendsubscription")
            a.Subscriptions.Remove(sub!);
        else
        {
            if (sub == null)
                a.Subscriptions.Add(sub = new Subscription { Type = type, Expiry = DateTime.UtcNow });
            sub.Days = Int(q, "days");
            sub.AutoRenewal = bool.Parse(q["autorenewal"]!);
            if (cmd == "adminsetsubscription")
                sub.Expiry = DateTime.Parse(q["expiry"]!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            else
                sub.Expiry = (sub.Expiry > DateTime.UtcNow ? sub.Expiry : DateTime.UtcNow).AddDays(sub.Days);
        }
        Save();
        return Code(new SubscriptionResult(), SubscriptionResultType.OK);
    }

    static GetUserResult Get(Account a) => Code(new GetUserResult
    {
        User = a.User, Email = a.Email, Lang = a.Lang, Admin = a.Admin, ValidSubscriptions = a.Valid(),
    }, GetUserResultType.OK);

    static T Code<T>(T res, Enum code, string? text = null) where T : IGenericResult
    {
        res.ResultType = Convert.ToInt32(code);
        res.Result = text ?? code.ToString();
        return res;
    }

    /// <summary>The account by user name or e-mail.</summary>
    Account? Find(string? user) => string.IsNullOrEmpty(user) ? null
        : accounts.FirstOrDefault(a => a.User.Equals(user, StringComparison.OrdinalIgnoreCase))
          ?? accounts.FirstOrDefault(a => a.Email.Equals(user, StringComparison.OrdinalIgnoreCase));

    /// <summary>The account of the request's user when its token was given to that user.</summary>
    Account? Caller(IQueryCollection q)
    {
        var a = Find(q["user"]);
        return a != null && UserOf(q["token"]) == a.User ? a : null;
    }

    /// <summary>The administrator whose token the request carries.</summary>
    Account? Admin(IQueryCollection q) => Find(UserOf(q["token"])) is { Admin: true } a ? a : null;

    string Token(string user)
    {
        long expiry = DateTimeOffset.UtcNow.Add(tokenLifetime).ToUnixTimeSeconds();
        return $"{Convert.ToHexString(Encoding.UTF8.GetBytes(user))}.{expiry}.{Convert.ToHexString(Sign(user, expiry))}";
    }

    byte[] Sign(string user, long expiry) => HMACSHA256.HashData(key, Encoding.UTF8.GetBytes($"{user}\n{expiry}"));

    static int Int(IQueryCollection q, string name) => int.TryParse(q[name], out int n) ? n : 0;

    static string Base64(string? text) => string.IsNullOrEmpty(text) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(text));

    void Save() => File.WriteAllText(usersFile, JsonSerializer.Serialize(accounts, jsonOptions));
}
