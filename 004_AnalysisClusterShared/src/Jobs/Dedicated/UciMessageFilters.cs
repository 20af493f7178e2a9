/*
 * Screens UCI text lines in both directions, dropping any line whose first word is a blocked
 * command. DefaultUciMessageFilter decides whether to keep each line. FilteringTextReader wraps an
 * input reader and skips dropped lines. FilteringTextWriter wraps an output writer, gathers
 * characters into whole lines and forwards only the kept ones. Both wrappers own their inner
 * reader or writer and dispose it along with themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace AnalysisCluster.Shared.Jobs.Dedicated
{
    public class DefaultUciMessageFilter : IUciMessageFilter
    {
        /// <summary>
        /// The comparer ignores case, so "ISREADY" or "Quit" are matched too.
        /// </summary>
        private static readonly HashSet<string> BlockedCommands = new(StringComparer.OrdinalIgnoreCase)
        {
            "quit",
            "debug",
            "isready"
        };

        public string? FilterIncomingCommand(string command) => Filter(command);
        public string? FilterOutgoingResponse(string response) => Filter(response);

        /// <summary>
        /// Both directions use this one check, so a response whose first word is blocked is dropped
        /// just as a command is.
        /// </summary>
        private string? Filter(string message)
        {
            // Null and empty lines pass through unchanged, so blank lines are never dropped.
            if (string.IsNullOrEmpty(message)) return message;
            // Split() with no arguments splits on whitespace. For "  quit now", the trimmed text
            // gives the first word "quit", which is blocked, so null is returned.
            if (BlockedCommands.Contains(message.Trim().Split()[0]))
            {
                return null;
            }
            return message;
        }
    }

    public class FilteringTextReader : TextReader
    {
        private readonly TextReader inner;
        private readonly IUciMessageFilter filter;

        public FilteringTextReader(TextReader inner, IUciMessageFilter filter)
        {
            this.inner = inner;
            this.filter = filter;
        }

        /// <summary>
        /// Keeps reading until a line survives the filter, so the caller never sees dropped lines.
        /// Null from the inner reader still means end of input.
        /// </summary>
        public override string? ReadLine()
        {
            string? line;
            do
            {
                line = inner.ReadLine();
                if (line == null) return null;
            } while
            ((line = filter.FilterIncomingCommand(line)) == null);

            return line;
        }

        public override Task<string?> ReadLineAsync()
        {
            // Passes no token, so this overload cannot be cancelled.
            return ReadLineAsync(CancellationToken.None).AsTask();
        }

        public override async ValueTask<string?> ReadLineAsync(CancellationToken cancellationToken)
        {
            string? line;
            do
            {
                line = await inner.ReadLineAsync(cancellationToken);
                if (line == null) return null;
            } while
            ((line = filter.FilterIncomingCommand(line)) == null);

            return line;
        }

        /// <summary>
        /// Disposing this reader also disposes the inner reader.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class FilteringTextWriter : TextWriter
    {
        private readonly TextWriter inner;
        private readonly IUciMessageFilter filter;
        private readonly StringBuilder pending = new();

        public FilteringTextWriter(TextWriter inner, IUciMessageFilter filter)
        {
            this.inner = inner;
            this.filter = filter;
        }

        public override Encoding Encoding => inner.Encoding;

        /// <summary>
        /// A null value writes nothing, not even a line end. A kept line is written through inner,
        /// which adds its own line ending.
        /// </summary>
        public override void WriteLine(string? value)
        {
            if (value == null) return;
            var filtered = filter.FilterOutgoingResponse(value);
            if (filtered != null)
            {
                inner.WriteLine(filtered);
            }
        }

        // Every other Write and WriteLine ends up here; the text is kept up to its line end and
        // then goes through the filter as a whole line.
        public override void Write(char value)
        {
            // For "info depth 5\r\n" written character by character, pending holds "info depth
            // 5\r" when '\n' arrives, and the trailing '\r' is stripped before filtering. Text
            // with no final '\n' stays in pending.
            if (value == '\n')
            {
                WriteLine(pending.ToString().TrimEnd('\r'));
                pending.Clear();
            }
            else
            {
                pending.Append(value);
            }
        }

        public override async Task WriteLineAsync(string? value)
        {
            if (value == null) return;
            var filtered = filter.FilterOutgoingResponse(value);
            if (filtered != null)
            {
                await inner.WriteLineAsync(filtered);
            }
        }

        /// <summary>
        /// Flushes inner only; characters still waiting in pending are not written.
        /// </summary>
        public override void Flush()
        {
            inner.Flush();
        }

        public override Task FlushAsync()
        {
            return inner.FlushAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
