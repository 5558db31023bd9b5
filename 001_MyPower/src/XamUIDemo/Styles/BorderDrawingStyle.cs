/*
 * Two values, Inside then Outside, so Inside is the default zero value.
 */
namespace XamUIDemo.Styles
{
    public enum BorderDrawingStyle
    {
        Inside,
        Outside
    }
}
