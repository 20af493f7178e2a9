/*
 * Splits the text into name:value entries and stores each parsed CalendarParameter under its Name.
 * An entry ends where a CRLF is followed by an uppercase letter, or at the end of the text.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace FrameWork {
    public class CalendarParameters : Dictionary<string, CalendarParameter> {

        #region Constants

        const string ParameterPattern = @"(.+?):(.+?)(?=\r\n[A-Z]|$)";
        const RegexOptions ParameteRegexOptions = RegexOptions.Singleline;

        #endregion

        public CalendarParameters(string source) {
            foreach (Match parameterMatch in Regex.Matches(source, ParameterPattern, ParameteRegexOptions)) {
                var parameter = new CalendarParameter(parameterMatch.Groups[0].ToString());
                // The indexer is used rather than Add, so a later entry with the same Name
                // replaces an earlier one instead of throwing.
                this[parameter.Name] = parameter;
            }
        }
    }
}
