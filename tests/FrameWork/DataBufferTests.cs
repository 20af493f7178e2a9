/*
 * Round-trips values through DataBuffer and the message types built on it, and checks CBTime,
 * CBDate, subscriptions, compression and calendar parsing. Each buffer test writes into a
 * DataBuffer, rebuilds it through Received, calls Rewind and reads fields back in write order. Any
 * mismatch in field order or width shows up as a wrong value in a later field.
 */
using ComponentAce.Compression.Libs.zlib;
using FrameWork;
using Xunit;

namespace Tests.FrameWork;

public class DataBufferTests
{
    /// <summary>What a peer gets: the logical bytes of a sent buffer, position at their end.</summary>
    static DataBuffer Received(DataBuffer sent) => new DataBuffer(sent.GetLogicalArray(), sent.GetLogicalSize());

    [Fact]
    public void FieldsAfterAnEmptyStringReadBackInPlace()
    {
        // The empty strings and the sized block sit between ordinary fields, so a wrong length for
        // any of them shifts every later read and breaks a later assertion.
        var buf = new DataBuffer();
        buf.WriteString("");
        buf.WriteInt(-7);
        buf.WriteShortString("");
        // The non-ASCII text means the string length and the byte count differ.
        buf.WriteString("Käse");
        // The block is opened with BeginSizedWrite and must be closed with EndSizedWrite before
        // the next field, and the reader mirrors this at 32–34.
        buf.BeginSizedWrite();
        buf.WriteInt64(1L << 40);
        buf.EndSizedWrite();
        buf.WriteBool(true);

        var rx = Received(buf);
        // Received leaves the position at the end of the data, so reads need Rewind first.
        rx.Rewind();
        Assert.Equal("", rx.ReadString());
        Assert.Equal(-7, rx.ReadInt());
        Assert.Equal("", rx.ReadShortString());
        Assert.Equal("Käse", rx.ReadString());
        rx.BeginSizedRead();
        Assert.Equal(1L << 40, rx.ReadInt64());
        rx.EndSizedRead();
        Assert.True(rx.ReadBool());
    }

    [Fact]
    public void ACopyAnAppendAndAReadToTheEndKeepEachBuffersBytes()
    {
        var part = new DataBuffer();
        part.WriteInt(7);
        // The copy is made while part holds only 7, and its later 8 must not appear in part.
        var copy = new DataBuffer(part);
        copy.WriteInt(8);
        var whole = new DataBuffer();
        whole.WriteInt(6);
        // Part is appended while it holds only 7, so the 9 written afterwards must not reach
        // whole.
        whole.AppendBuffer(part);
        part.WriteInt(9);
        // Ints are stored low byte first, so 7 becomes 7,0,0,0.
        Assert.Equal(new byte[] { 7, 0, 0, 0, 9, 0, 0, 0 }, part.GetLogicalArray());
        Assert.Equal(new byte[] { 7, 0, 0, 0, 8, 0, 0, 0 }, copy.GetLogicalArray());

        var rx = Received(whole);
        rx.Rewind();
        // ReachedEnd turns true only after both ints (6 from whole, 7 from the appended part) are
        // consumed, which shows the later 9 was not carried over.
        Assert.False(rx.ReachedEnd());
        Assert.Equal((6, 7), (rx.ReadInt(), rx.ReadInt()));
        Assert.True(rx.ReachedEnd());
    }

    [Fact]
    public void LogonDataRoundTripsThroughASocketMessage()
    {
        var sent = new LogonData("jörg", "pässwort", LogonData.LOGINMODE_GUEST) { SuppressChat = true };
        sent.m_aVersionCode = new VersionCode(100, 12, 3, 0, 70);
        var msg = new CSocketsMessage();
        sent.GetSocketsMessage(msg);
        var frame = new DataBuffer();
        // FillSendBuf returns true when the message was written into the frame.
        Assert.True(msg.FillSendBuf(frame, 0));

        var rx = new CSocketsMessage();
        // ConstructFromReceiveBuf returns 0 for a frame it accepts.
        Assert.Equal(0, rx.ConstructFromReceiveBuf(Received(frame), 0));
        var got = new LogonData(rx);

        Assert.Equal((int)SocketsMessageType.LOGON, rx.GetSType());
        Assert.Equal("jörg", got.GetName());
        Assert.Equal("pässwort", got.GetPassword());
        Assert.Equal(LogonData.LOGINMODE_GUEST, got.GetLoginMode());
        Assert.Equal("", got.GetStrUserLastName());
        Assert.True(got.IsUTF8Name);
        Assert.True(got.SuppressChat);
        Assert.Equal(sent.GetGuid().ToString(), got.GetGuid().ToString());
        // The received version code reports crypt index 1, while the shared Settings.aVersion must
        // still report 0 after the logon is read.
        Assert.Equal(1, got.GetVersionCode().GetNCryptIndex());
        Assert.Equal(0, Settings.aVersion.GetNCryptIndex());
    }

    [Fact]
    public void ABrokenFrameIsRefused()
    {
        var msg = new CSocketsMessage(SocketsMessageType.CHAT, 5, 1);
        msg.GetPDataBuf().WriteString("hello");
        var frame = new DataBuffer();
        msg.FillSendBuf(frame, 0);
        byte[] bytes = frame.GetLogicalArray();

        byte[] badCheck = (byte[])bytes.Clone();
        // Flipping every bit of byte 5 leaves the length intact, and the test expects code -4 for
        // this frame.
        badCheck[5] ^= 0xFF;
        Assert.Equal(-4, new CSocketsMessage().ConstructFromReceiveBuf(new DataBuffer(badCheck, badCheck.Length), 0));
        // Only the first 20 bytes are offered, and -1 is expected.
        Assert.Equal(-1, new CSocketsMessage().ConstructFromReceiveBuf(new DataBuffer(bytes, 20), 0));
        // A frame one byte short of its full length gives -2, which is a different code from the
        // 20-byte case.
        Assert.Equal(-2, new CSocketsMessage().ConstructFromReceiveBuf(new DataBuffer(bytes, bytes.Length - 1), 0));
    }

    [Fact]
    public void TimesAndDatesConvertAsTheChessPartReadsThem()
    {
        // 90,500 ms must survive conversion to CBTime and back without rounding.
        Assert.Equal(90_500, CBTime.ToMilliSeconds(CBTime.ToCBTime(90_500)));
        // 13:30 is (13·60+30)·60,000 = 48,600,000 ms, which should read back as 48,600 seconds.
        Assert.Equal(13 * 60 * 60 + 30 * 60, new CBTime(CBTime.ToCBTime((13 * 60 + 30) * 60_000)).GetTimeInSeconds());
        Assert.Equal(0, new CBDate(0).GetYear());
        var buf = new DataBuffer();
        buf.WriteCBDate(CBDate.Today());
        var rx = Received(buf);
        rx.Rewind();
        Assert.Equal(DateTime.Today.Year, rx.ReadCBDate().GetYear());
    }

    [Fact]
    public void OnlyAnUnexpiredSubscriptionCounts()
    {
        int today = CBDate.Today().GetDate();
        var buf = new DataBuffer();
        // The 2 written first matches the two subscriptions that follow.
        buf.WriteInt(2);
        // The premium entry expires 512 below today's date value, so only the basic one, expiring
        // today, is still valid.
        new AccountSubscription(AccountSubscriptionType.SUBSCRIPTION_PREMIUM) { m_dateExpiry = new CBDate(today - 512) }.WriteToDataBuffer(buf);
        new AccountSubscription(AccountSubscriptionType.SUBSCRIPTION_BASIC) { m_dateExpiry = new CBDate(today) }.WriteToDataBuffer(buf);

        var rx = Received(buf);
        rx.Rewind();
        var subs = new AccountSubscriptions();
        subs.ReadFromDataBuffer(rx);
        Assert.Equal(AccountSubscriptionType.SUBSCRIPTION_BASIC, subs.GetHighestType());
    }

    [Fact]
    public void CompressedTextInflatesBack()
    {
        // 100 copies of a 15-byte line give 1,500 bytes, so the packed form must be under 375
        // bytes.
        byte[] text = System.Text.Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("e4,e5,Nf3,Nc6\r\n", 100)));
        TextParser.CompressData(text, out byte[] packed);
        TextParser.DecompressData(packed, out byte[] unpacked);
        Assert.True(packed.Length < text.Length / 4);
        Assert.Equal(text, unpacked);
        // Corrupting one byte in the middle of the packed data must make DecompressData throw
        // ZStreamException.
        packed[packed.Length / 2] ^= 0xFF;
        Assert.Throws<ZStreamException>(() => TextParser.DecompressData(packed, out _));
    }

    [Fact]
    public void CalendarTextFindsEveryParameter()
    {
        // The two parameters are separated by CRLF, and each key comes before its colon.
        var parameters = new CalendarParameters("DTSTART:20240101T100000\r\nSUMMARY:Game night");
        Assert.True(parameters.ContainsKey("DTSTART"));
        Assert.True(parameters.ContainsKey("SUMMARY"));
    }
}
