/*
 * Stores a command name and an argument list split from one comma-separated string, where a
 * double-quoted argument may hold commas and keeps them once its quotes are removed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ChessFrameWork
{
    public class PGNCommand
    {
        string m_strCmd;
        List<string> m_args = new List<string>();
        /// <summary>
        /// Each match takes either a quoted run or a run without quotes or commas, and must end at
        /// a comma or at the end of the string. For a,"b,c",d this gives a, "b,c" and d.
        /// </summary>
        static Regex g_regexArgs = new Regex(@"\s*(?<arg>((""[^""]*"")|([^"",]*)))\s*($|,)",RegexOptions.Compiled);
        public PGNCommand(string _strCmd)
        {
            Init(_strCmd, "");
        }
        public PGNCommand(string _strCmd, string _strArgs)
        {
            Init(_strCmd, _strArgs);
        }
        public PGNCommand()
        {

        }
        public void Init(string _strCmd, string _strArgs = "")
        {
            m_strCmd = _strCmd;
            InitArgs(_strArgs);
        }
        private void InitArgs(string _strArgs)
        {
            foreach (Match match in g_regexArgs.Matches(_strArgs))
            {
                // Zero-length matches, such as one at the end of the string, add no argument.
                string arg = match.Groups["arg"].Value;
                if (string.IsNullOrEmpty(arg))        // /a,seven
                    continue;
                // /a,"four,five,six",seven
                arg = arg.Trim('"');
                m_args.Add(arg);
            }
        }
        public string Cmd{get{return m_strCmd;}}
        public List<string> Args{get{return m_args;}}
    }
}
