/*
 * Models a listed player and turns a packed status integer into display text. PlayerItem keeps the
 * user id, names, mail and URL in a CBPlayerData object and the presence state in the int
 * m_eStatus. Its strStatus property wraps that int in a CPlayerStatus, whose ToString joins
 * message texts for the bits that are set. CPlayerStatus also has setters that run a step on a
 * whole bit group (action, player type or idle type) before writing one bit, and tests that decide
 * whether a player accepts challenges or seeks. The named bit values are declared in the Status
 * flags enum.
 */
using System;

namespace FrameWork
{
  public class PlayerItem : ListItem
  {
    protected int m_nId;

    /// <summary>
    /// Only the data object is created here: m_eStatus stays 0 and every boolean flag stays false.
    /// </summary>
    public PlayerItem()
    {
      m_aData = new CBPlayerData();
    }

    /// <summary>
    /// m_aData must exist before SetUserId runs, because SetUserId writes m_aData.UID. The starting
    /// status 2 is PS_STANDING in CPlayerStatus.Status.
    /// </summary>
    public PlayerItem(string rName, int nId)
    {
      m_aData = new CBPlayerData();
      SetUserId(rName);
      m_nId = nId;
      m_eStatus = 2;
      m_bCanReceivePayments = false;
      m_bEngineAnywhere = false;
      m_bOptimalClient = false;
      m_bMobileClient = false;
      m_bHasSerial = false;
      m_bSuspected = false;
      m_bPremium = false;
    }
    public string GetUserIdStr()
    {
      return m_aData.UID;
    }
    /// <summary>
    /// Both the UID setter and the named constructor go through this virtual method, so an override
    /// sees every id change made through them. It keeps the list item's Title equal to the id.
    /// </summary>
    public virtual void SetUserId(string s)
    {
      Title = s;
      m_aData.UID = s;
    }
    public string GetFirstNameStr()
    {
      return m_aData.GetFirstNameStr();
    }
    public void SetFirstName(string s)
    {
      m_aData.SetFirstName(s);
    }
    public string GetLastNameStr()
    {
      return m_aData.GetLastNameStr();
    }
    public void SetLastName(string s)
    {
      m_aData.SetLastName(s);
    }
    public string GetEmailStr()
    {
      return m_aData.GetEMailStr();
    }
    public void SetEmail(string s)
    {
      m_aData.SetEMail(s);
    }
    public string GetUrlStr()
    {
      return m_aData.GetURLStr();
    }
    public void SetUrl(string s)
    {
      m_aData.SetURL(s);
    }
    public void SetStatus(int e)
    {
      m_eStatus = e;
    }
    /// <summary>
    /// Bit 1 is PS_GONE, the same bit that CPlayerStatus.ToString checks first.
    /// </summary>
    public bool Gone()
    {
      return (m_eStatus & 1) != 0;
    }
    /// <summary>
    /// The status is first ANDed with the constant mask and then ORed with 8192, which is
    /// PS_SEEKING (0x2000). The seeking bit is therefore set afterwards, whatever the mask removed.
    /// </summary>
    public void SetStatusSeeks()
    {
      m_eStatus &= -17801279;
      m_eStatus |= 8192;
    }

    /// <summary>
    /// Reads go through m_aData, but writes go through SetUserId, so Title follows the id.
    /// </summary>
    public string UID
    {
      get { return m_aData.UID; }
      set { SetUserId(value); }
    }

    public CBPlayerData m_aData { get; set; }

    public ConnectionQuality m_aConnQuality { get; set; }

    public int Id
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

    /// <summary>
    /// Packed Status bits. Gone, SetStatusSeeks and strStatus read or change them.
    /// </summary>
    public int m_eStatus { get; set; }
    public bool m_bCanReceivePayments { get; set; }
    public bool m_bEngineAnywhere { get; set; }
    public bool m_bOptimalClient { get; set; }
    public bool m_bMobileClient { get; set; }
    public bool m_bHasSerial { get; set; }
    public bool m_bSuspected { get; set; }
    public bool m_bPremium { get; set; }

    public byte[] m_bPicture { get; set; }
    public GeoCoordinates m_geoLocalPlayer { get; set; }
    public string m_strSocial { get; set; }

    /// <summary>
    /// A fresh CPlayerStatus is built on each read, so the text follows the current m_eStatus.
    /// </summary>
    public string strStatus { get { return (new CPlayerStatus(m_eStatus)).ToString(); } }
  }
  

  /// <summary>
  /// Holds the status int in the IntFlags base's m_nFlags; the queries and setters below work on
  /// that field through ISFLAG and SETFLAG.
  /// </summary>
  public class CPlayerStatus : IntFlags
  {
    public CPlayerStatus(int n)
    {
      m_nFlags = n;
    }
    /// <summary>
    /// A gone player gets only the gone text. Otherwise one action label is chosen, then seeking
    /// and the extra states are appended with slashes in a fixed order, and disconnection is added
    /// after a space. Example: flags 0x4|0x2000|0x40 give the playing, seeks and idle texts in that
    /// order, joined by slashes.
    /// </summary>
    public override string ToString()
    {
      String str;
      int n = m_nFlags;
      if ((n & (int)Status.PS_GONE) != 0)
        str = Messages.TildLessMess("M_GONE");
      else
      {
        // PS_SEEKING belongs to PS_ACTIONTYPE, so it is masked out here; without that, a seeking
        // player would match no case. Only a single action bit matches a case. Two action bits
        // together, PS_ANALYSER, or an event bit such as PS_TOURNDIRECTOR fall to default and give
        // an empty label.
        switch (n & (int)Status.PS_ACTIONTYPE & ~(int)Status.PS_SEEKING)
        {
          case (int)Status.PS_STANDING:
            str = "";
            break;
          case (int)Status.PS_PLAYER:
            str = Messages.TildLessMess("M_PLAYING");
            break;
          case (int)Status.PS_WATCHER:
            str = Messages.TildLessMess("M_KIBITZING");
            break;
          case (int)Status.PS_CHAIRMAN:
            str = Messages.TildLessMess("M_CHAIRMAN");
            break;
          case (int)Status.PS_SOLVER:
            str = Messages.TildLessMess("M_TACTICS");
            break;
          default:
            str = "";
            break;
        }
        // Seeking comes after the action label, so a standing player who is seeking shows only the
        // seeks text, with no leading slash.
        if ((n & (int)Status.PS_SEEKING) != 0)
        {
          if (str.Length != 0)
            str += "/";
          str += Messages.TildLessMess("M_SEEKS");
        }
        if ((n & (int)Status.PS_GONE) == 0)
        {
          if ((n & (int)Status.PS_IDLE) != 0)
          {
            if (str.Length != 0)
              str += "/";
            str += Messages.TildLessMess("M_IDLE");
          }
          if ((n & (int)Status.PS_VIDEO) != 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.TildLessMess("M_VIDEO");
          }
          // The pause text is held back while the player bit is set.
          if ((n & (int)Status.PS_NOGAMES) != 0 && (n & (int)Status.PS_PLAYER) == 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.TildLessMess("M_PAUSE");
          }
          if ((n & (int)Status.PS_CENTAUR) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.TildLessMess("M_CENTAUR");
          }
          if ((n & (int)Status.PS_ENGINE) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.TildLessMess("M_ENGINE");
          }
          if ((n & (int)Status.PS_DGT_BOARD) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.TildLessMess("M_DGT_BOARD");
          }
          if ((n & (int)Status.PS_TOURNDIRECTOR) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.Mess("M_TOURNAMENT_DIRECTOR");
          }
          if ((n & (int)Status.PS_SIMULMASTER) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.Mess("M_SIMUL_MASTER");
          }
          if ((n & (int)Status.PS_APPLYING) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.Mess("M_EVENT_WANTS_IN");
          }
          if ((n & (int)Status.PS_UNAPPLYING) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.Mess("M_EVENT_WANTS_OUT");
          }
          if ((n & (int)Status.PS_REGISTERED) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += Messages.Mess("M_REGISTERED");
          }
          if ((n & (int)Status.PS_ENCODING) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += "Transmitting";
          }
          if ((n & (int)Status.PS_LISTENING) > 0)
          {
            if (str.Length > 0)
              str += "/";
            str += "Listening";
          }
          // This text is added after a space rather than a slash, even when the string is still
          // empty.
          if ((n & (int)Status.PS_DISCONNECTED) > 0)
            str += " " + Messages.TildLessMess("M_DISCONNECTED");
        }
      }
      return str;
    }
    /// <summary>
    /// Bit values for m_nFlags. The members ending in TYPE are group masks, which the setters below
    /// pass to SETFLAG with false before they write one member bit.
    /// </summary>
    [Flags]
    public enum Status
    {
      PS_GONE = 0x00000001,
      PS_STANDING = 0x00000002,
      PS_PLAYER = 0x00000004,
      PS_WATCHER = 0x00000008,
      PS_ANALYSER = 0x00000010,
      PS_CHAIRMAN = 0x00000020,
      PS_SEEKING = 0x00002000,
      PS_TOURNDIRECTOR = 0x00008000,
      PS_SIMULMASTER = 0x00010000,
      PS_APPLYING = 0x00020000,
      PS_UNAPPLYING = 0x00040000,
      PS_REGISTERED = 0x00080000,
      PS_SOLVER = 0x01000000,
      PS_IDLE = 0x00000040,
      PS_NOTIDLE = 0x00000080,
      PS_DISCONNECTED = 0x00100000,
      PS_YESGAMES = 0x00000100,
      PS_NOGAMES = 0x00000200,
      PS_HUMAN = 0x00000400,
      PS_ENGINE = 0x00000800,
      PS_CENTAUR = 0x00001000,
      PS_VIDEO = 0x00004000,
      PS_ENCODING = 0x00400000,
      PS_LISTENING = 0x00800000,
      PS_DGT_BOARD = 0x00200000,
      /// <summary>
      /// This group includes PS_SEEKING and the event bits, so every action setter, SetIsSeeking
      /// among them, runs the same group step.
      /// </summary>
      PS_ACTIONTYPE = (PS_STANDING | PS_PLAYER | PS_WATCHER | PS_ANALYSER | PS_CHAIRMAN | PS_SEEKING | PS_TOURNDIRECTOR | PS_SIMULMASTER | PS_APPLYING | PS_UNAPPLYING | PS_REGISTERED | PS_SOLVER),
      PS_PLAYERTYPE = (PS_HUMAN | PS_ENGINE | PS_CENTAUR),
      PS_IDLETYPE = (PS_IDLE | PS_NOTIDLE | PS_VIDEO | PS_DISCONNECTED | PS_ENCODING | PS_LISTENING),
      PS_PROMINENTTYPE = (PS_CHAIRMAN | PS_TOURNDIRECTOR | PS_SIMULMASTER),
      PS_NOGAMETYPE = (PS_YESGAMES | PS_NOGAMES)
    }
    /// <summary>
    /// The raw int is cast directly, so combined and unnamed bits come back unchanged.
    /// </summary>
    public CPlayerStatus.Status GetCode()
    {
      return (CPlayerStatus.Status)m_nFlags;
    }
    public void SetCode(int n)
    {
      m_nFlags = n;
    }
    private string GetStr()
    {
      return m_nFlags.ToString();
    }
    /// <summary>
    /// Writes both bits of the PS_NOGAMETYPE pair: YESGAMES to !b and NOGAMES to b.
    /// </summary>
    private void SetNoGames(bool b)
    {
      SETFLAG((int)Status.PS_YESGAMES, !b);
      SETFLAG((int)Status.PS_NOGAMES, b);
    }
    private bool IsGone()
    {
      return ISFLAG((int)Status.PS_GONE);
    }
    private void SetIsGone(bool b)
    {
      SETFLAG((int)Status.PS_GONE, b);
    }
    private bool IsDisconnected()
    {
      return ISFLAG((int)Status.PS_DISCONNECTED);
    }
    /// <summary>
    /// The group step runs before the single flag is written, so it cannot undo the flag just set.
    /// The other group setters use the same order.
    /// </summary>
    private void SetIsDisconnected(bool b)
    {
      SETFLAG((int)Status.PS_IDLETYPE, false);
      SETFLAG((int)Status.PS_DISCONNECTED, b);
    }
    /// <summary>
    /// When b is false, PS_NOTIDLE is set, so "not idle" is recorded as its own bit rather than
    /// only by the absence of PS_IDLE.
    /// </summary>
    private void SetIsIdle(bool b)
    {
      SETFLAG((int)Status.PS_IDLETYPE, false);
      if (b)
        SETFLAG((int)Status.PS_IDLE, true);
      else
        SETFLAG((int)Status.PS_NOTIDLE, true);
    }
    /// <summary>
    /// Because PS_ACTIONTYPE holds PS_SEEKING, changing the action here also passes the seeking bit
    /// to SETFLAG with false.
    /// </summary>
    public void SetIsStanding(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_STANDING, b);
    }
    private bool IsStanding()
    {
      // A status of 0, which PlayerItem's parameterless constructor leaves, counts as standing.
      return ISFLAG((int)Status.PS_STANDING) || m_nFlags == 0;
    }
    public void SetIsPlaying(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_PLAYER, b);
    }
    public bool IsPlaying()
    {
      return ISFLAG((int)Status.PS_PLAYER);
    }
    public void SetIsWatching(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_WATCHER, b);
    }
    private bool IsWatching()
    {
      return ISFLAG((int)Status.PS_WATCHER);
    }
    private void SetIsSolving(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_SOLVER, b);
    }
    private bool IsSolving()
    {
      return ISFLAG((int)Status.PS_SOLVER);
    }
    /// <summary>
    /// PlayerItem.SetStatusSeeks ORs the bit into a masked status directly, whereas this setter
    /// runs the action-group step like the other action setters.
    /// </summary>
    private void SetIsSeeking(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_SEEKING, b);
    }
    public bool IsSeeking()
    {
      return ISFLAG((int)Status.PS_SEEKING);
    }
    private bool IsIdleOrVideo()
    {
      return ISFLAG((int)Status.PS_IDLE | (int)Status.PS_VIDEO);
    }
    private bool IsVideo()
    {
      return ISFLAG((int)Status.PS_VIDEO);
    }
    private void SetIsVideo(bool b)
    {
      SETFLAG((int)Status.PS_IDLETYPE, false);
      SETFLAG((int)Status.PS_VIDEO, b);
    }
    private void SetIsChairman(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_CHAIRMAN, b);
    }
    private bool IsChairman()
    {
      return ISFLAG((int)Status.PS_CHAIRMAN);
    }
    private void SetIsTournamentDirector(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_TOURNDIRECTOR, b);
    }
    private bool IsTournamentDirector()
    {
      return ISFLAG((int)Status.PS_TOURNDIRECTOR);
    }
    private void SetIsSimulMaster(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_SIMULMASTER, b);
    }
    private bool IsSimulMaster()
    {
      return ISFLAG((int)Status.PS_SIMULMASTER);
    }
    private bool IsInvitedEventDirector()
    {
      return ISFLAG((int)Status.PS_TOURNDIRECTOR | (int)Status.PS_SIMULMASTER);
    }
    private void SetIsApplying(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_APPLYING, b);
    }
    private bool IsApplying()
    {
      return ISFLAG((int)Status.PS_APPLYING);
    }
    private void SetIsUnApplying(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_UNAPPLYING, b);
    }
    private bool IsUnApplying()
    {
      return ISFLAG((int)Status.PS_UNAPPLYING);
    }
    public void SetIsRegistered(bool b)
    {
      SETFLAG((int)Status.PS_ACTIONTYPE, false);
      SETFLAG((int)Status.PS_REGISTERED, b);
    }
    private bool IsRegistered()
    {
      return ISFLAG((int)Status.PS_REGISTERED);
    }
    private bool IsRegistrar()
    {
      return IsSimulMaster() || IsTournamentDirector();
    }
    private void SetIsCentaur(bool b)
    {
      SETFLAG((int)Status.PS_PLAYERTYPE, false);
      SETFLAG((int)Status.PS_CENTAUR, b);
    }
    private bool IsCentaur()
    {
      return ISFLAG((int)Status.PS_CENTAUR);
    }
    private void SetIsEngine(bool b)
    {
      SETFLAG((int)Status.PS_PLAYERTYPE, false);
      SETFLAG((int)Status.PS_ENGINE, b);
    }
    private bool IsEngine()
    {
      return ISFLAG((int)Status.PS_ENGINE);
    }
    private bool IsComputer()
    {
      return IsCentaur() || IsEngine();
    }
    private void SetIsHuman(bool b)
    {
      SETFLAG((int)Status.PS_PLAYERTYPE, false);
      SETFLAG((int)Status.PS_HUMAN, b);
    }
    private bool IsHuman()
    {
      return ISFLAG((int)Status.PS_HUMAN);
    }
    /// <summary>
    /// PS_NOTIDLE is written last, so an encoding player is recorded as not idle whatever b is.
    /// SetIsListening does the same.
    /// </summary>
    private void SetIsEncoding(bool b)
    {
      SETFLAG((int)Status.PS_IDLETYPE, false);
      SETFLAG((int)Status.PS_ENCODING, b);
      SETFLAG((int)Status.PS_NOTIDLE, true);
    }
    private void SetIsListening(bool b)
    {
      SETFLAG((int)Status.PS_IDLETYPE, false);
      SETFLAG((int)Status.PS_LISTENING, b);
      SETFLAG((int)Status.PS_NOTIDLE, true);
    }
    /// <summary>
    /// Challenges are refused in the chairman, tournament director, solver, player, no-games, gone
    /// and disconnected states. Unlike AcceptsSeeks, this also excludes tournament directors and
    /// solvers.
    /// </summary>
    private bool AcceptsChallenges()
    {
      return !ISFLAG((int)Status.PS_NOGAMES) && !ISFLAG((int)Status.PS_CHAIRMAN) && !ISFLAG((int)Status.PS_DISCONNECTED) && !ISFLAG((int)Status.PS_PLAYER) && !ISFLAG((int)Status.PS_TOURNDIRECTOR) && !ISFLAG((int)Status.PS_GONE)
         && !ISFLAG((int)Status.PS_SOLVER);
    }
    private bool AcceptsSeeks()
    {
      return !ISFLAG((int)Status.PS_CHAIRMAN) && !ISFLAG((int)Status.PS_PLAYER) && !ISFLAG((int)Status.PS_NOGAMES)
              && !ISFLAG((int)Status.PS_GONE) && !ISFLAG((int)Status.PS_DISCONNECTED);
    }

    /// <summary>
    /// Needs the engine bit set and PS_NOGAMES clear.
    /// </summary>
    private bool MayDisplayEngineRating()
    {
      return !ISFLAG((int)Status.PS_NOGAMES) && ISFLAG((int)Status.PS_ENGINE);
    }
  }
}
