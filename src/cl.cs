// Two format arguments for Localization.Get ({0} and {1}).
public class cl<T1, T2>
{
	public T1 Item1;
	public T2 Item2;

	public cl(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}
}
