namespace ZalraTro
{
    /// <summary>
    /// The context handed down the drawing calls between components (implemented by DrawContext).
    /// </summary>
    public interface IDrawContext
    {
    }
}
