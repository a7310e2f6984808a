namespace Blaze
{
    public enum AnimDirection
    {
        Forward,
        Backward
    }

    // Anchor first: a new Move animates the anchored position, as the switches' default branch.
    public enum FrameOfReference
    {
        Anchor,
        World,
        Local
    }

    // Lowest first: a popup of a higher priority is shown before those of a lower one.
    public enum PopupPriority
    {
        Generic,
        Error
    }
}
