/*
 * Exports a game to a PGN file in the user's Documents folder under a random numeric name, then
 * uploads its bytes as a letter-encoded form body. Publish must run first, because it picks the id
 * that GetFullPath, SaveAsPgn and Upload all read. The upload is asynchronous, and on success the
 * OnLink event receives the viewer link that Upload builds from the current date and the id.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;

namespace ChessFrameWork
{
public class PublishGame
{
	public void Publish(CBGame aGame)
	{
		nGameId = aRandom.Next();

		SaveAsPgn(aGame);
		Upload();
	}

	public string GetFullPath()
	{
		string strDocuments = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

	    return Path.Combine(strDocuments, "Game" + nGameId + ".pgn");
	}

	public void SaveAsPgn(CBGame aGame)
	{
		string strDocument = GetFullPath();

		// Any older file with the same name is removed before the database is created at that
		// path.
		File.Delete(strDocument);
		
		pgn = new PgnDatabase(strDocument, false, true);
		pgn.AppendGame(aGame);
		pgn.Close();

	}

	/// <summary>
	/// Each byte becomes two letters: the high nibble plus 'F' and the low nibble plus 'G'. For
	/// example, 0x3A gives 'I' then 'Q'.
	/// </summary>
	private string BinaryToString(byte[] pBuffer, int nLength)
	{
		string strResult = "";

		for(int i=0; i<nLength; i++)
		{
			int part1 = (pBuffer[i] & 0xF0) >>4;
			int part2 = pBuffer[i] & 0x0F;

			char part1Ch = (char)(part1 + 'F');
			char Part2Ch = (char)(part2 + 'G');

			strResult += part1Ch;
			strResult += Part2Ch;
		}

		return strResult;
	}

	/// <summary>
	/// Reverses BinaryToString by reading letter pairs; a trailing unpaired character is ignored.
	/// </summary>
	private byte [] StringToBinary(string strIn, out int nLen)
	{
		byte [] ret = new byte[strIn.Length / 2];
		nLen = strIn.Length / 2;

		int index = 0;
		int n=0;
		for (int i=0; i<strIn.Length; i++)
		{
			char chars = strIn[i];

			if (i%2==0)
			{
				n = (chars - 'F') << 4;
			}
			else 
			{
				n += chars - 'G';
				ret[index++] = ((byte)n);
			}
		}

		return ret;
	}

	public void Upload()
	{
		string strDoc = GetFullPath();
		string strOut = "";

		byte [] buffer = File.ReadAllBytes(strDoc);

		strOut = BinaryToString(buffer, buffer.Length);
		DateTime dt = DateTime.Now;

		string _params = "?y=" + dt.Year + "&m=" + dt.Month
			+ "&d=" + dt.Day + "&name=Game" + nGameId + ".pgn" + "&data=" + strOut;
		
		HttpPost(_params);
	    strLink = "http://www.gameviewer.example/cbreader/" + dt.Year + "/" + dt.Month + "/" + dt.Day +
	              "/Game" + nGameId + ".html";
	}

	public void HttpPost(string strUrl)
	{			
		try 
		{
			string strPage = "http://www.gameviewer.example/scripts/gameuploadisapi.dll?uploadfile";

			using (WebClient wc = new WebClient())
			{
				wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
				wc.UploadStringCompleted += wc_UploadStringCompleted;
				wc.UploadStringAsync(new Uri(strPage), "POST", strUrl);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Runs when the asynchronous post finishes, and announces the link only if no error was
	/// reported.
	/// </summary>
	void wc_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
	{
		if(e.Error == null)
		{
			OnLink?.Invoke(strLink);
		}
	}

	public string GetLink()
	{
		return strLink;
	}

	private int nGameId = 0;
	private PgnDatabase pgn;
		
	HttpWebRequest req = null;

	const char GUID_CHAR1_DATABUF_UP = 'F';
	const char GUID_CHAR2_DATABUF_UP = 'G';

	Random aRandom = new Random(Environment.TickCount);
	private string strLink = "";

	public delegate void OnLinkPublished(string strLink);
	public event OnLinkPublished OnLink;
}
} // namespace
