using System;
using System.Collections.Generic;

namespace AnalysisCluster.Shared.Proxy
{
    /// <summary>
    /// Tracks UCI state commands (setoption, position, go, ucinewgame) during a connection.
    /// When the connection needs to be recreated, these commands can be replayed to
    /// restore the engine to the expected state.
    /// </summary>
    public class UciStateTracker
    {
        // Store setoption commands keyed by option name — handles duplicate option names
        // by keeping only the latest value (correct behavior per UCI spec)
        private readonly Dictionary<string, string> setOptions = new();
        private string lastPosition;
        private string lastGoCommand;


        /// <summary>
        /// True once any option has been set, or a position or go seen since the last ucinewgame.
        /// </summary>
        public bool HasState => setOptions.Count > 0 || lastPosition != null || lastGoCommand != null;
        public string LastPosition => lastPosition;

        /// <summary>
        /// Returns the "value" of the last-written setoption for this exact name,
        /// or null if the option has not been set on this connection. Case-sensitive;
        /// callers should pass the name as given in UCI (engine-specific case, e.g.
        /// "UCI_ShowWDL" or "UCI_AnalyseMode").
        /// </summary>
        public string GetSetOptionValue(string optionName)
        {
            // Returns null both for an unknown option and for a stored option written without a "
            // value " part.
            if (!setOptions.TryGetValue(optionName, out string raw)) return null;
            // Raw format: "setoption name <Name> value <Val>"
            int valueIndex = raw.IndexOf(" value ", StringComparison.Ordinal);
            // Text after the first " value " is returned, so a value containing that phrase stays
            // whole.
            return valueIndex >= 0 ? raw.Substring(valueIndex + " value ".Length) : null;
        }

        /// <summary>
        /// Called for every command sent to the engine. Tracks state-critical commands
        /// so the connection can be restored on pool clear.
        /// </summary>
        public void TrackCommand(string line)
        {
            if (string.IsNullOrEmpty(line)) return;

            // Matching is ordinal on exact prefixes; lines with leading spaces or other casing are
            // ignored.
            if (line.StartsWith("setoption "))
            {
                string optionName = ParseOptionName(line);
                // A "setoption" line not followed by "name " is dropped, so it is never replayed.
                if (optionName != null)
                    setOptions[optionName] = line;
            }
            else if (line.StartsWith("position "))
            {
                lastPosition = line;
            }
            else if (line.StartsWith("go ") || line == "go")
            {
                lastGoCommand = line;
            }
            else if (line == "stop")
            {
                // A stop clears the go so a replay after a finished search does not restart it.
                lastGoCommand = null;
            }
            else if (line == "ucinewgame")
            {
                // New game resets position and search; options stay set, as in the engine
                lastPosition = null;
                lastGoCommand = null;
            }
        }

        /// <summary>
        /// Returns the commands needed to restore the engine to the expected state
        /// after a connection recreation.
        /// </summary>
        public List<string> GetReplayCommands()
        {
            // Order matters: options first, then position, then go, so the search runs with the
            // restored settings on the restored board.
            List<string> commands = new List<string>();

            // Replay all setoption commands (deduped by option name)
            commands.AddRange(setOptions.Values);

            // Replay position
            if (lastPosition != null)
                commands.Add(lastPosition);

            // Replay the last go command if there was one
            // (this restarts the search from the correct state)
            if (lastGoCommand != null)
                commands.Add(lastGoCommand);

            return commands;
        }

        private static string ParseOptionName(string line)
        {
            // "setoption name Threads value 4" → "Threads"
            if (!line.StartsWith("setoption name ")) return null;
            string rest = line.Substring("setoption name ".Length);
            int valueIndex = rest.IndexOf(" value ");
            // Without " value " the whole rest is the name, e.g. "setoption name Clear Hash" gives
            // "Clear Hash".
            return valueIndex >= 0 ? rest.Substring(0, valueIndex) : rest;
        }
    }
}
