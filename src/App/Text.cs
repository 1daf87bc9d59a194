namespace Samurai.App {

//------------------------------------------------------------------------------
/// <summary>
/// Localised strings by key (the same table as Samurai.Text).
/// </summary>
public class Text : Samurai.Text
{
}

}
