using FrameWork;

namespace ChessFrameWork
{
    public delegate void NewMoveHandler(object _sender, CBApp.OnPrompt del, object o);
}
