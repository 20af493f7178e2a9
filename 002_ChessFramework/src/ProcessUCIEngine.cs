using ChessFrameWork;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.IO;
using FrameWork;

namespace ChessFramework
{
	// EXE file UCI engine, communication via standard streams
	public class ProcessUCIEngine : UCIEngine
	{
		/// <summary>
		/// Load engine from its .exe file
		/// </summary>
		/// <param name="_path">Path to .exe file</param>
		/// <returns>Created engine, or NULL on error. Accessible via Engine property</returns>
		public static IChessEngine LoadEngine(IChessEngineMeta _meta, string _path)
		{
			return LoadEngine(_meta, _path, true, "");
		}

		/// <summary>
		/// Load engine from its .exe file
		/// </summary>
		/// <param name="_path">Path to .exe file</param>
		/// <param name="_cliargs">Additional args as one line string</param>
		/// <returns>Created engine, or NULL on error. Accessible via Engine property</returns>
		public static IChessEngine LoadEngine(IChessEngineMeta _meta, string _path, string _cliargs)
		{
			return LoadEngine(_meta, _path, true, _cliargs);
		}

		public static IChessEngine LoadEngine(IChessEngineMeta _meta, string _path, bool _sync, string _cliargs)
		{
			var procInfo = new ProcessStartInfo();
			procInfo.FileName = _path;
			// All three streams must be redirected and UseShellExecute must be false, or
			// StandardInput and StandardOutput cannot be read and the base constructor fails.
			procInfo.RedirectStandardInput = true;
			procInfo.Arguments = _cliargs;
			procInfo.RedirectStandardOutput = true;
			procInfo.RedirectStandardError = true;
			procInfo.UseShellExecute = false;
			procInfo.CreateNoWindow = true;
			// No check for a failed start, so a bad path throws here instead of returning null.
			var proc = System.Diagnostics.Process.Start(procInfo);
			proc.BeginErrorReadLine();
			return new ProcessUCIEngine(_meta, proc, _sync);
		}

		private Process m_proc;
		// UCI engine partner
		// m_process: process with external engine
		public ProcessUCIEngine(IChessEngineMeta _meta, Process _proc) : this(_meta, _proc, true)
		{}

		// UCI engine partner 
		// m_process: process with external engine
		// _syncContext: sync context of program thread, obtain from SynchronizationContext.Current
		public ProcessUCIEngine(IChessEngineMeta _meta, Process _proc, bool _bSync) : base(_meta, _proc.StandardOutput.BaseStream, _proc.StandardInput.BaseStream, _bSync ? SynchronizationContext.Current : null)
		{
			m_proc = _proc;
			Init();
		}

		// Called directly from Dispose, inherited from Engine
		public override void ForceQuit()
		{
			// Kill is followed by WaitForExit so the process is gone before Dispose returns.
			m_proc.Kill();
			m_proc.WaitForExit();
		}
	}
}
