/*
 * Holds the saved window geometry, serialized under lowercase JSON names. The defaults describe a
 * 1200×800 window at (100, 100) that has never been closed, and WindowStateManager maximizes the
 * window on that first run.
 */
using Avalonia.Controls;
using System.Text.Json.Serialization;

namespace UCIGUI.Settings
{
    public class WindowBounds
    {
        [JsonPropertyName("windowState")]
        public int WindowState { get; set; }

        [JsonPropertyName("width")]
        public double Width { get; set; } = 1200;

        [JsonPropertyName("height")]
        public double Height { get; set; } = 800;

        [JsonPropertyName("x")]
        public double X { get; set; } = 100;

        [JsonPropertyName("y")]
        public double Y { get; set; } = 100;

        [JsonPropertyName("isFirstRun")]
        public bool IsFirstRun { get; set; } = true;
    }
}
