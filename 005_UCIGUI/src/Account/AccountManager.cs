/*
 * Holds the signed-in user's name, token and profile as reactive properties, and moves them
 * between the authentication client and a local credential file. Login signs in through the
 * client, can save the token and name, and then loads the profile. TryLoginWithStoredCredentials
 * reads that file back, verifies the token and loads the profile. A timer started in the
 * constructor refreshes the profile while IsLoggedIn is true. StoreCredentials and
 * DecryptCredentials share one file layout: nonce, tag and ciphertext, Base64-encoded.
 */
using Avalonia.Data;
using Avalonia.Media;
using ValviNix;
using ValviNix.Messages;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using UCIGUI.State;

namespace UCIGUI.Account;

public partial class AccountManager : ReactiveObject, IUserState
{
    /// <summary>
    /// A relative path, so the file is resolved against the process's current working directory.
    /// </summary>
    private static readonly string CredFile = "cred.dat";
    private static readonly byte[] Key = Encoding.UTF8.GetBytes("YOUR_CREDENTIAL_KEY");
    private readonly IAuthClient authClient;
    [Reactive] public partial string Username { get; set; }
    [Reactive] public partial string Token { get; set; }
    [Reactive] public partial bool IsLoggedIn { get; set; }

    [Reactive] public partial GetUserResult User { get; set; }
    public AccountManager(IAuthClient valvinixClient)
    {
        Username = "";
        Token = "";
        User = new GetUserResult();
        authClient = valvinixClient;
        // Every 30 seconds while signed in, User and Username are reloaded from the service; the
        // async lambda is not awaited by Do, so overlapping calls are not observed here; a
        // failed fetch is skipped until the next tick.
        Observable.Interval(TimeSpan.FromSeconds(30))
            .Do(async _ =>
            {
                if (IsLoggedIn)
                {
                    try
                    {
                        GetUserResult temp = await authClient.GetUserAsync(Username, Token);
                        User = temp;
                        Username = temp.User;
                    }
                    catch
                    {
                    }
                }
            })
            .Subscribe();

    }
    public async Task<bool> Login(string user, string password, bool stayLoggedIn)
    {
        var loginRes = await authClient.LoginAsync(user, password);
        // Any code other than OK returns false and leaves Username, Token and IsLoggedIn
        // unchanged.
        if (loginRes.ResultCode != LoginResultType.OK)
            return false;
        Username = loginRes.User;
        Token = loginRes.Token;
        // The name saved is the one passed in, not the one the service returned.
        if (stayLoggedIn)
            await StoreCredentials(user, loginRes.Token);
        // IsLoggedIn becomes true before the profile fetch, so an exception from GetUserAsync
        // propagates with the flag already set.
        IsLoggedIn = true;

        User = await authClient.GetUserAsync(user, loginRes.Token);

        return true;
    }

    public async Task<bool> TryLoginWithStoredCredentials()
    {
        // Any read or parse failure is swallowed, so the check below sees whatever Username and
        // Token already held.
        try
        {
            var temp = await ReadCredentials();
            Username = temp.user;
            Token = temp.token;
        }
        catch
        {
        }
        if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Token))
            return false;
        var validRes = await authClient.VerifyTokenAsync(Username, Token);
        // Both OK and OK_ADMIN count as a valid token.
        var loggedIn = validRes.ResultCode is VerifyResultType.OK or VerifyResultType.OK_ADMIN;
        IsLoggedIn = loggedIn;
        if (!loggedIn)
            return false;
        User = await authClient.GetUserAsync(Username, Token);
        Username = User.User;
        return loggedIn;
    }

    public void Logout()
    {
        // File.Delete does not throw when the file is absent. User keeps its last profile.
        File.Delete(CredFile);
        Username = string.Empty;
        Token = string.Empty;
        IsLoggedIn = false;
    }

    private async Task StoreCredentials(string userName, string token)
    {
        // Token comes first, and ReadCredentials splits on every underscore. For example, "ab_c_d"
        // reads back as token "ab" and user "c_d", so only the user name may contain underscores.
        byte[] plain = Encoding.UTF8.GetBytes($"{token}_{userName}");
        // AES-GCM maximum sizes give a 12-byte nonce and a 16-byte tag, and the ciphertext is as
        // long as the plaintext.
        byte[] nonce = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
        byte[] tag = new byte[AesGcm.TagByteSizes.MaxSize];
        byte[] cipher = new byte[plain.Length];
        // SHA-256 turns the key bytes into a 32-byte AES key, whatever their length.
        using (var aes = new AesGcm(SHA256.HashData(Key), tag.Length))
            aes.Encrypt(nonce, plain, cipher, tag);
        // The stored bytes are 12 nonce bytes, then 16 tag bytes, then n ciphertext bytes,
        // matching the offsets DecryptCredentials slices.
        await File.WriteAllTextAsync(CredFile, Convert.ToBase64String(nonce.Concat(tag).Concat(cipher).ToArray()));
    }

    private static string DecryptCredentials(string content)
    {
        int nonceSize = AesGcm.NonceByteSizes.MaxSize;
        int tagSize = AesGcm.TagByteSizes.MaxSize;
        byte[] data;
        try
        {
            data = Convert.FromBase64String(content);
        }
        catch (FormatException)
        {
            // Content that is not Base64 is returned unchanged and parsed as plain "token_user"
            // text.
            return content;
        }
        // Anything under 28 decoded bytes cannot hold a nonce and tag, so it is also returned as
        // is.
        if (data.Length < nonceSize + tagSize)
            return content;
        byte[] plain = new byte[data.Length - nonceSize - tagSize];
        try
        {
            using var aes = new AesGcm(SHA256.HashData(Key), tagSize);
            aes.Decrypt(data.AsSpan(0, nonceSize), data.AsSpan(nonceSize + tagSize), data.AsSpan(nonceSize, tagSize), plain);
        }
        catch (CryptographicException)
        {
            // Tag mismatch or a wrong key falls back to the raw content instead of throwing.
            return content;
        }
        return Encoding.UTF8.GetString(plain);
    }

    private async Task<(string user, string token)> ReadCredentials()
    {
        // With nothing stored, a sign-in of this session stays as it is (e.g. on a GUI's isready).
        if (!File.Exists(CredFile))
            return (Username, Token);
        string temp = DecryptCredentials(await File.ReadAllTextAsync(CredFile));
        var split = temp.Split('_');
        return (string.Join("_", split.Skip(1)), split[0]);
    }

    /// <summary>
    /// Sets name and token without verifying them or changing IsLoggedIn.
    /// </summary>
    public void SetLoggedIn(string user, string token)
    {
        Username = user;
        Token = token;
    }
}
