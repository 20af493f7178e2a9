/*
 * Restores a window's size, position and state from settings when it is attached, then writes
 * changes back through SettingsManager while the window is in normal state. Restore runs before
 * the event handlers are subscribed, and it sets isRestoringState so that its own changes are not
 * saved back. Moves and resizes are saved at most once per 500 ms. Closing always saves the final
 * state and clears the first-run flag. DetachFromWindow unsubscribes the handlers and drops the
 * window reference.
 */
using Avalonia;
using Avalonia.Controls;
using System;
using System.Linq;

namespace UCIGUI.Settings
{
    public class WindowStateManager
    {
        private readonly SettingsManager settingsManager;
        private Window? window;
        /// <summary>
        /// This is true only while RestoreWindowState runs, so the handlers ignore any events that
        /// restoring raises.
        /// </summary>
        private bool isRestoringState;
        private const int SAVE_THROTTLE_MS = 500;
        private DateTime lastSaveTime = DateTime.MinValue;

        public WindowStateManager(SettingsManager settingsManager)
        {
            this.settingsManager = settingsManager;
        }

        public void AttachToWindow(Window window)
        {
            this.window = window;
            // Restoring before subscribing means the first geometry changes reach no handler.
            RestoreWindowState();

            window.PositionChanged += OnWindowPositionChanged;
            window.Resized += OnWindowResized;
            window.Closing += OnWindowClosing;
        }

        public void DetachFromWindow()
        {
            if (window == null)
                return;

            window.PositionChanged -= OnWindowPositionChanged;
            window.Resized -= OnWindowResized;
            window.Closing -= OnWindowClosing;

            window = null;
        }

		private void RestoreWindowState()
		{
			if (window == null)
				return;

			isRestoringState = true;

			try
			{
				var bounds = settingsManager.Settings.WindowBounds;

				// First run - maximize
				if (bounds.IsFirstRun)
				{
					window.WindowState = WindowState.Maximized;
					// The finally block still clears isRestoringState on this early return.
					return;
				}

				// Convert saved state back
				var savedState = (WindowState)bounds.WindowState;

				// Handle Minimized by converting to normal
				if (savedState == WindowState.Minimized)
					savedState = WindowState.Normal;

				// Validate position is on a visible screen
				if (IsPositionValid(bounds.X, bounds.Y, bounds.Width, bounds.Height))
				{
					// Restore normal window bounds
					if (savedState == WindowState.Normal)
					{
						// Size and position are applied only for Normal. For Maximized or
						// FullScreen only the state is applied, and the saved bounds stay unused.
						window.Width = bounds.Width;
						window.Height = bounds.Height;
						window.Position = new PixelPoint((int)bounds.X, (int)bounds.Y);
					}

					// Apply the saved state
					window.WindowState = savedState;
				}
				else
				{
					// Position is off-screen, center it
					CenterWindowOnScreen();
				}
			}
			finally
			{
				isRestoringState = false;
			}
		}

		private bool IsPositionValid(double x, double y, double width, double height)
		{
			// With no window or no screens reported, the position counts as invalid, and the
			// caller centers the window.
			var screens = window?.Screens?.All ?? Array.Empty<Avalonia.Platform.Screen>();
			if (!screens.Any())
				return false;

			var windowRect = new Rect(x, y, width, height);

			foreach (var screen in screens)
			{
				// Screen bounds are converted at scale 1.0, so the saved coordinates are compared
				// as pixel values.
				var screenBounds = screen.Bounds.ToRect(1.0);

				// Check if at least 100px of window is visible
				var intersection = screenBounds.Intersect(windowRect);
				// Example: a 1200-wide window at x = 1850 on a 1920-wide screen overlaps it by
				// only 70 px horizontally, so that screen does not count.
				if (intersection.Width >= 100 && intersection.Height >= 100)
					return true;
			}

			return false;
		}

		private void CenterWindowOnScreen()
		{
			if (window == null)
				return;

			var bounds = settingsManager.Settings.WindowBounds;

			// Use saved size but ensure minimum usable size
			window.Width = Math.Max(800, bounds.Width);
			// A saved 1000×500 size becomes 1000×600 here.
			window.Height = Math.Max(600, bounds.Height);

			// Let Avalonia center it
			window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			// Forcing Normal drops a saved maximized state whenever the saved position failed the
			// visibility check.
			window.WindowState = WindowState.Normal;
		}

        private void OnWindowPositionChanged(object? sender, PixelPointEventArgs e)
        {
            // Only moves in normal state are stored, so maximizing does not overwrite the
            // remembered normal bounds.
            if (isRestoringState || window?.WindowState != WindowState.Normal)
                return;

            ThrottledSave(() =>
            {
                settingsManager.UpdateSettings(settings =>
                {
                    settings.WindowBounds.X = e.Point.X;
                    settings.WindowBounds.Y = e.Point.Y;
                });
            });
        }

        private void OnWindowResized(object? sender, WindowResizedEventArgs e)
        {
            if (isRestoringState || window?.WindowState != WindowState.Normal)
                return;

            ThrottledSave(() =>
            {
                settingsManager.UpdateSettings(settings =>
                {
                    // The client size is stored as the width and height, the same fields the close
                    // handler fills from window.Width and window.Height.
                    settings.WindowBounds.Width = e.ClientSize.Width;
                    settings.WindowBounds.Height = e.ClientSize.Height;
                });
            });
        }

        private void OnWindowClosing(object? sender, WindowClosingEventArgs e)
        {
            if (window == null)
                return;

            // Always save state on close, regardless of throttle
            settingsManager.UpdateSettings(settings =>
            {
                // The enum is stored as its int value, and RestoreWindowState casts it back.
                settings.WindowBounds.WindowState = (int)window.WindowState;
                // After the first close, later launches restore the saved geometry instead of
                // maximizing.
                settings.WindowBounds.IsFirstRun = false;

                // Save bounds only while in normal state
                if (window.WindowState == WindowState.Normal)
                {
                    settings.WindowBounds.Width = window.Width;
                    settings.WindowBounds.Height = window.Height;
                    settings.WindowBounds.X = window.Position.X;
                    settings.WindowBounds.Y = window.Position.Y;
                }
            });
        }

        private void ThrottledSave(Action saveAction)
        {
            var now = DateTime.UtcNow;
            // lastSaveTime starts at MinValue, so the first event always saves. Events within 500
            // ms of the last save are dropped, not deferred, so the end of a quick drag may be
            // stored only when the window closes.
            if ((now - lastSaveTime).TotalMilliseconds >= SAVE_THROTTLE_MS)
            {
                saveAction();
                lastSaveTime = now;
            }
        }
    }
}
