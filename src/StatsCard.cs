/*
 * A serializable record holding one int, MetaSpiritIndex, with no behavior.
 */
using System;

[Serializable]
public class StatsCard
{
	public int MetaSpiritIndex;
}
