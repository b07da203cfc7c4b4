namespace axe
{
    /// <summary>
    /// Text layout settings a shape hands on to its text formatter (App.Text.TextLayoutOptions,
    /// Text.TextFormat). They are carried, not read.
    /// </summary>
    internal class Geometry6
    {
    }
}
