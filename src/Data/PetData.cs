/*
 * Loads the Pet table into datas keyed by id. init then buckets each pet by color into colors,
 * where index color - 1 holds that color's pets ordered by ordersInColor. getByColorPos reads
 * these buckets by 1-based color and 0-based position and returns null when either is past the
 * range. getByPos reads the orders list.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Data
{
	public class PetData
	{
		public static Dictionary<int, Pet> datas = new Dictionary<int, Pet> ();
		public static List<Pet> orders = new List<Pet>();
		/// <summary>
		/// Holds one list per color. The lists are created in init, so the slots are null before it
		/// runs.
		/// </summary>
		public static List<Pet>[] colors = new List<Pet>[Constants.COLOR_MAX];
		
		public static void init ()
		{
			loadAll ();
			for(int i = 0; i < Constants.COLOR_MAX; i++)
			{
				colors[i] = new List<Pet>();
			}
			foreach(Pet one in datas.Values)
			{
				// A pet color of 0 or above COLOR_MAX gives an index outside the array, and the
				// indexer throws.
				colors[one.color - 1].Add(one);
			}
			for(int i = 0; i < Constants.COLOR_MAX; i++)
			{
				// The sort is not stable, so pets with equal ordersInColor end up in no fixed
				// order.
				colors[i].Sort(new Comparison<Pet>(compareOrderInColor));
			}
		}
		
		public static int compare(Pet a, Pet b)
		{
			if(a.orders > b.orders)
			{
				return 1;
			}
			if(a.orders == b.orders)
			{
				return 0;
			}
			return -1;
		}
		
		public static int compareOrderInColor(Pet a, Pet b)
		{
			if(a.ordersInColor > b.ordersInColor)
			{
				return 1;
			}
			if(a.ordersInColor == b.ordersInColor)
			{
				return 0;
			}
			return -1;
		}
		
		public static Pet getByPos(int pos)
		{
			if(pos >= orders.Count)
			{
				return null;
			}
			return orders[pos];
		}
		
		public static Pet getByColorPos(int color, int pos)
		{
			// For example, color 2 and pos 0 read colors[1][0], which is the pet of color 2 with
			// the lowest ordersInColor.
			if(color <= 0 || color > Constants.COLOR_MAX || pos >= colors[color - 1].Count)
			{
				return null;
			}
			return colors[color -1][pos];
		}
		
		public static void loadAll ()
		{
			MemoryStream ms = new MemoryStream (DB.getBytes (Pet.NAME));
			BinaryReader reader = new BinaryReader (ms);
			
			int count = reader.ReadInt32 ();
			for (int i = 0; i < count; i++) {
				Pet data = Pet.read (reader);
				datas.Add (data.id, data);
			}
			
			reader.Close ();
			ms.Close ();
		}
		public static Pet get (int id)
		{
			if (datas.ContainsKey (id)) {
				return datas [id];
			}
			return null;
		}
	}	
}
