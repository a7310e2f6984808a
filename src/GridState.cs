/// <summary>
/// A static class holding one integer constant, Ability, set to 1.
/// </summary>
public static class GridState
{
	public const int Ability = 1;
}
