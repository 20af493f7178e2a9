/*
 * Lists the four run states an engine state can report.
 */
namespace UCIGUI.State;

public enum EngineRunState
{
    Waiting,
    Creating,
    Running,
    Transitioning
}
