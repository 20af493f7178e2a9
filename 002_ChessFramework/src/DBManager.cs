/*
 * Maps file extensions and reserved names to database factories and opens databases through them,
 * synchronously, with Begin/End callbacks, or as a Task. GetFactory checks exact names first, then
 * the lowercased file extension. BeginOpen wraps a plain factory in an async surrogate when needed
 * and repackages its result for EndOpen. A separate extension-to-MIME table feeds GetDownloadName,
 * which picks a file name for a downloaded URI. All tables are static, so registrations must
 * happen before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using FrameWork;

namespace ChessFrameWork
{
	public static class DBManager
	{
		public static void RegisterFileHandler(string _strExt, IChessDatabaseFactory _factory)
		{
			// A later registration for the same extension replaces the earlier one. Keys should be
			// lowercase and include the dot, because GetFactory looks up the lowercased
			// FileInfo.Extension.
			g_dctExtToFactory[_strExt] = _factory;
		}

		public static void RegisterSingletonNameHandler(string _strName, IChessDatabaseFactory _factory)
		{
			g_dctNameToFactory[_strName] = _factory;
		}

		public static bool IsSingletonName(string _strName)
		{
			return g_dctNameToFactory.ContainsKey(_strName);
		}

		public static string GetExtForMime(string _strMime)
		{
			// Reverse lookup is a linear scan that returns null when no extension maps to the MIME
			// type.
			return g_dctExtToMime.FirstOrDefault((_p) => _p.Value == _strMime).Key;
		}

		public static void RegisterMIMEType(string _strMime, string _strExt)
		{
			g_dctExtToMime[_strExt] = _strMime;
		}

		public static string GetDownloadName(string _strUri, string _strMime)
		{
			// Returns the last URI segment unchanged if it already ends in a registered extension.
			// Otherwise it appends the extension for the MIME type, but only if the segment is
			// made of word characters alone; a segment "games" with a MIME type mapped to ".pgn"
			// gives "games.pgn".
			string strLocalPath = new Uri(_strUri).Segments.LastOrDefault();
			string strExt = GetExt(strLocalPath);
			if(Extentions.Contains(strExt))
				return strLocalPath;

			if(!String.IsNullOrEmpty(_strMime))
			{
				strExt = GetExtForMime(_strMime);
				if(g_rexHuman.IsMatch(strLocalPath))
					return strLocalPath + strExt;
			};

			// The fallback reads the field rather than DefaultExt, so it has no extension until
			// DefaultExt has been set.
			return "database" + g_strDefaultExt;
		}

		public static IChessDatabase Open(string _strFileName, bool _bReadOnly, bool _bCreate)
		{
			IChessDatabaseFactory fact = GetFactory(_strFileName);

			return fact != null ? fact.Factory(_strFileName, _bReadOnly, _bCreate) : null;
		}

		public static IAsyncResult BeginOpen(string _strFileName, bool _bReadOnly, bool _bCreate, AsyncCallback _cb, object _objCtx = null)
		{
			IAsyncChessDatabaseFactory fact = GetAsyncFactory(_strFileName);

			// Adapts the factory's completion into a TAsyncResult holding the opened database,
			// which is the type EndOpen casts to.
			AsyncCallback cb = (_ar) => {
				var ar = new TAsyncResult<IChessDatabase>(fact.EndFactory(_ar), _objCtx, (_dummy) => true);

				_cb(ar);
			};

			// When no factory matches, the returned result already carries the exception and the
			// caller's callback is not invoked.
			return fact != null ? fact.BeginFactory(_strFileName, _bReadOnly, _bCreate, cb, _objCtx) : new TAsyncResult<IChessDatabase>(null, null, null) { Exception = new Exception("No factory") };
		}

		public static IChessDatabase EndOpen(IAsyncResult _ar)
		{
			var ar = (TAsyncResult<IChessDatabase>)_ar;

			// A stored failure is rethrown here, so open errors surface at EndOpen.
			if(ar.Exception != null)
				throw ar.Exception;

			return ar.Result;
		}

		public static Task<IChessDatabase> OpenAsync(string _strFileName, bool _bReadOnly, bool _bCreate)
		{
			var tf = new TaskFactory<IChessDatabase>();

			var ar = tf.FromAsync<string, bool, bool>(BeginOpen, EndOpen, _strFileName, _bReadOnly, _bCreate, null);

			return ar;
		}

		private static readonly Dictionary<string, IChessDatabaseFactory> g_dctExtToFactory = new Dictionary<string, IChessDatabaseFactory>();
		private static readonly Dictionary<string, IChessDatabaseFactory> g_dctNameToFactory = new Dictionary<string, IChessDatabaseFactory>();
		private static readonly Dictionary<string, string> g_dctExtToMime = new Dictionary<string, string>();
        private static readonly Regex g_rexHuman = new Regex(@"^\w+$");

		public static IChessDatabaseFactory GetFactory(string _strFileName)
		{
			if(g_dctNameToFactory.TryGetValue(_strFileName, out IChessDatabaseFactory fact))
				return fact;

			// Example: "Games.PGN" yields ".pgn", which is then matched against the registered
			// extensions.
			string strExt = new FileInfo(_strFileName).Extension.ToLowerInvariant();

			if(g_dctExtToFactory.TryGetValue(strExt, out fact))
				return fact;

			return null;
		}

		public static IAsyncChessDatabaseFactory GetAsyncFactory(string _strFileName)
		{
			var database = GetFactory(_strFileName);
			
			// Uses the factory directly if it already implements the async interface; otherwise it
			// wraps the factory.
			return database != null ? database is IAsyncChessDatabaseFactory fact ? fact : AsyncChessDatabaseFactory.GetSurrogate(database) : null;
		}

		public static string[] Extentions { get { return g_dctExtToFactory.Keys.ToArray(); } }

		private static string g_strDefaultExt;
		/// <summary>
		/// When unset, falls back to the first registered extension in dictionary enumeration
		/// order.
		/// </summary>
		public static string DefaultExt { get { return String.IsNullOrEmpty(g_strDefaultExt) && g_dctExtToFactory.Any() ? g_dctExtToFactory.Keys.First() : g_strDefaultExt; } set { g_strDefaultExt = value; } }

		/// <summary>
		/// Builds a file-dialog pattern with both cases of each extension, e.g. ".pgn" gives
		/// "*.pgn|*.PGN", with entries joined by '|'.
		/// </summary>
		public static string Filter { get { return Extentions.Aggregate(new StringBuilder(), (_sb, _str) => { if(_sb.Length > 0) _sb.Append('|'); _sb.Append($"*{_str.ToLowerInvariant()}|*{_str.ToUpperInvariant()}"); return _sb; }).ToString(); } }
		private static string GetExt(string _strLocalPath)
		{
			if(String.IsNullOrEmpty(_strLocalPath))
				return null;

			int iPos = _strLocalPath.LastIndexOf('.');
			if(iPos < 0)
				return null;

			// The result includes the dot and is null when there is no dot at all.
			return _strLocalPath.Substring(iPos);
		}
	}
}
