/*
 * Parameterless delegate for engine notifications that carry no data.
 */
namespace UCIGUI.Engine;

public delegate void EngineEventHandler();
