/*
 * Appends time-stamped lines to a log text file named for the current date, with slashes replaced
 * by dashes. Any exception while writing is swallowed, so logging never interrupts the caller.
 */
using System;
using System.IO;


namespace FrameWork
{
    public class OnlineDumper
    {
        public static void Out(string strMsg)
        {
            try
            {
                DateTime aNow = DateTime.Now;
                using (StreamWriter aFile = new StreamWriter("c:\\users\\appuser\\Online" + aNow.ToShortDateString().Replace('/', '-') + ".txt", true))
                {
                    aFile.WriteLine(aNow.ToLongTimeString() + ": " + strMsg);
                }


            }
            catch
            {
            }
        }
    }
}
