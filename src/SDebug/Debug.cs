namespace Samurai.SDebug {

//------------------------------------------------------------------------------
/// <summary>
/// The game's log as seen from the debug tools (the same as Samurai.Debug).
/// </summary>
public class Debug : Samurai.Debug
{
}

}
