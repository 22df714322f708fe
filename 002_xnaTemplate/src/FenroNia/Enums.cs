namespace FenroNia
{
    /// <summary>Dialog forms take input only while they are the topmost form; None forms always do.</summary>
    public enum FormStyle
    {
        None,
        Dialog
    }

    public enum DialogResult
    {
        None
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }
}
