/*
 * Plain data record for one ranking entry, with public fields and no behavior.
 */
using System;

public class RankingItemData
{
	public long id;
	public int rank;
	public String name;
	public int score;
}
