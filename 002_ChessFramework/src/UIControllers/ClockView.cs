/*
 * Declares a clock view with per-side times, elapsed move time, start and stop, and a
 * time-overstep event.
 */
using System;

namespace ChessFrameWork.UIControllers
{
    public interface IClockListener
    {
        void TimeOverstepped(object sender, EventArgs _args);
    }

    public interface IClockView : IGameView
    {
        Int64 this[Side _sd] { get; }
        Int64 MoveElapsedTime { get; }

        event EventHandler OnTimeOverstepped;

        void Stop();
        void Start();
    }

}
