/*
 * Carries serial-number checks over the socket message layer. SerialData sends a user id with a
 * normalized serial, SerialReply reads back one SERIALNUMBER result code, and SerialNumberItem
 * holds the details of a serial along with a changed flag.
 */
using System;
using System.Text.RegularExpressions;

namespace FrameWork
{
  public class SerialReply : SocketMessageable
  {
    public SerialReply(CSocketsMessage _msg)
      : base(_msg)
    {
    }

    /// <summary>
    /// The reply is one int cast to the enum: 0 means SERIALNUMBER_VALID, and the later members
    /// count up in declaration order. Values outside the enum are kept as they are. This method
    /// always returns true.
    /// </summary>
    public override bool ReadFromDataBuffer(DataBuffer _pDataBuf)
    {
      m_reply = (SerialNumberItem.SERIALNUMBER)_pDataBuf.ReadInt();
      return true;
    }

    public SerialNumberItem.SERIALNUMBER Response { get { return m_reply; } }

    private SerialNumberItem.SERIALNUMBER m_reply;
  }

  public class SerialData : SocketMessageable
  {
    public SerialData(string _strUID, string _strSerial)
    {
      m_strUID = _strUID;
      m_strSerial = NormalizeSerial(_strSerial);
    }

    /// <summary>
    /// The serial is upper-cased first, so the regex, which keeps only A-Z and 0-9, also keeps
    /// letters typed in lower case. For example, "ab-12 cd" becomes "AB12CD". A null serial throws
    /// on ToUpperInvariant.
    /// </summary>
    public static String NormalizeSerial(String _strSerial)
    {
      _strSerial = _strSerial.ToUpperInvariant();
      return g_regexAlphNum.Replace(_strSerial, "");
    }

    private static Regex g_regexAlphNum = new Regex("[^A-Z0-9]");

    protected override SocketsMessageType GetSocketsMsgType()
    {
      return SocketsMessageType.SERIALIDDATA;
    }

    /// <summary>
    /// Writes the UID, then a true flag, then the serial; whoever reads the message must use the
    /// same order.
    /// </summary>
    public override void WriteToDataBuffer(DataBuffer _pDataBuf)
    {
      _pDataBuf.WriteString(m_strUID);
      _pDataBuf.WriteBool(true);//write boolean denoting whether a serial is transmitted.
      _pDataBuf.WriteString(m_strSerial);
    }

    private string m_strUID;
    private string m_strSerial;
  }

  public class SerialNumberItem
  {
    public SerialNumberItem()
    {
    }

    public void SetVersion(VersionCode aVersion)
    {
      m_aVersion = aVersion;
    }
    public VersionCode GetVersion()
    {
      return m_aVersion;
    }
    public void SetDaysValid(Int16 n)
    {
      m_sDaysValid = n;
    }
    public Int16 GetDaysValid()
    {
      return m_sDaysValid;
    }
    public void SetMaxAccounts(byte n)
    {
      m_bMaxAccounts = n;
    }
    public byte GetMaxAccounts()
    {
      return m_bMaxAccounts;
    }
    public CBDate GetGenerated()
    {
      return m_dateGenerated;
    }
    public void SetGenerated(CBDate aDate)
    {
      m_dateGenerated = aDate;
    }
    public byte GetEngine()
    {
      return m_bEngine;
    }
    public void SetEngine(byte bEngine)
    {
      m_bEngine = bEngine;
    }
    public byte GetAccountType()
    {
      return m_bAccountType;
    }
    public void SetAccountType(byte bAccountType)
    {
      m_bAccountType = bAccountType;
    }
    public bool HasChanged()
    {
      return m_bChanged;
    }
    /// <summary>
    /// Called without an argument, it marks the item as changed.
    /// </summary>
    public void SetChanged(bool bChanged = true)
    {
      m_bChanged = bChanged;
    }

    /// <summary>
    /// Sets the length of the m_strUserId array.
    /// </summary>
    public const int MAXUSERS_SERIALNUMBER = 3;

    public enum SERIALNUMBER
    {
      SERIALNUMBER_VALID,
      SERIALNUMBER_INVALID,
      SERIALNUMBER_MAXACCOUNTSLIMIT,
      SERIALNUMBER_DISABLED,
      SERIALNUMBER_EXPIRED,
      SERIALNUMBER_CHECKSUMWRONG,
      SERIALNUMBER_VERSIONMISMATCH,
      SERIALNUMBER_CANCEL
    };
    string[] m_strUserId = new string[MAXUSERS_SERIALNUMBER];
    VersionCode m_aVersion;
    byte m_bMaxAccounts;
    Int16 m_sDaysValid;
    CBDate m_dateGenerated;
    byte m_bEngine;
    bool m_bChanged;
    byte m_bAccountType;
  }
}
