/*
 * Keeps usage counts per command-and-frame pair in one static dictionary shared by the whole
 * process. CommandManager.Execute feeds it through Add. Send starts a one-time request and empties
 * the counts when that request's received handler fires. WriteToDataBuffer writes the entry count,
 * then each key string followed by its int count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameWork
{
    public static class CommandStatManager
    {
        static Dictionary<String, int> mapCommands = new Dictionary<String, int>();

        public static void Send()
        {
            CmdStatOneTimeRequester aReq = new CmdStatOneTimeRequester();
            // Clearing depends on the received handler firing, not on Send returning. It empties
            // the whole map at that moment.
            aReq.m_hdlReceived += 
                delegate() { 
                    Clear(); 
                };
            aReq.ConnectAndRequest();
        }

        public static void Load()
        {

        }

        public static void Save()
        {

        }

        public static void WriteToDataBuffer(DataBuffer aBuf)
        {
            // Entries are written in the dictionary's enumeration order, so a reader must not rely
            // on any key order.
            aBuf.WriteInt(mapCommands.Count);
            foreach (KeyValuePair<String, int> x in mapCommands)
            {
                aBuf.WriteString(x.Key);
                aBuf.WriteInt(x.Value);
            }
        }

        public static void PeriodicWorkHdl()
        {
            Send();
        }

        public static void Add(String strCommand, String strFrame)
        {
            // For example, text id "M_BACK" and frame string "F" make the key "M_BACK-F". The
            // first Add stores 1 and each later Add increments it.
            String strKey = strCommand + "-" + strFrame;
            if (mapCommands.ContainsKey(strKey))
            {
                mapCommands[strKey] = mapCommands[strKey] + 1;
            }
            else
            {
                mapCommands[strKey] = 1;
            }
        }

        public static void Clear()
        {
            mapCommands.Clear();
        }
    }
}
