/*
 * Loads every static data table, with one init per table in a fixed order. Each init adds to
 * dictionaries without clearing them, so calling this twice throws on the repeated ids.
 */
namespace Data
{
	public class ExcelInit
	{
		public static void init ()
		{
			ElementData.init ();
			WallData.init ();
			ItemData.init ();
			SceneData.init ();
			MonstorData.init ();
			PetData.init ();
			PetLevelData.init ();
			PetStarData.init ();
			PetInstanceData.init ();
			ShopData.init ();
			ChargeData.init ();
			UIData.init ();
			LevelParamData.init ();
			StarExchangeData.init ();
			SigninData.init ();
			GuideData.init ();
			EggGroupData.init ();
			EggItemData.init ();
			LangData.init ();
			ConfigData.init ();
		}
	}
}
