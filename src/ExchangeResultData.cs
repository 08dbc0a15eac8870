/*
 * Holds gold, rare, gem and star amounts plus a list of items, each item an int array, all set
 * once by the constructor.
 */
using System.Collections.Generic;

internal class ExchangeResultData {
	public int gold;
	public int rare;
	public int gem;
	public int star;
	public List<int[]> items;

	public ExchangeResultData(int gold, int rare, int gem, int star, List<int[]> items) {
		this.gold = gold;
		this.rare = rare;
		this.gem = gem;
		this.star = star;
		this.items = items;
	}
}
