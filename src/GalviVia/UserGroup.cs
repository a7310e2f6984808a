namespace GalviVia
{
    // A user group forced by Cheats; None keeps the account's own group.
    public enum UserGroup
    {
        None = 0
    }
}
