/*
 * Builds a static map from each club type to its localized display name and looks it up in both
 * directions. InitDefaultClubKeyName fills the map and must run before any lookup. Until then the
 * map is empty, so GetDefaultClubNameWithType throws and FindClubTypeWithName returns the enum's
 * zero value. The names are read from LeanLocalization when the map is built, so calling it again
 * rebuilds them from whatever translations are current at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;

namespace Core.Logic
{
	public class DefaultClubKeyName 
	{
		/// <summary>
		/// Shared by every caller. It starts empty and is only ever replaced as a whole by
		/// InitDefaultClubKeyName.
		/// </summary>
		static Dictionary<CLUB_TYPE, string> clubKeyName = new Dictionary<CLUB_TYPE, string> ();

		public static void InitDefaultClubKeyName() {
			// The entries are collected in a local dictionary and assigned to the static field in
			// one step at the end, so readers see either the old map or the complete new one. Add
			// throws on a duplicate key, so each club type may appear only once.
			Dictionary<CLUB_TYPE, string> tmpClubKeyName = new Dictionary<CLUB_TYPE, string> ();

			tmpClubKeyName.Add (CLUB_TYPE.UNDEFINED, LeanLocalization.GetTranslationText("UNDEFINED"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER1, LeanLocalization.GetTranslationText("DRIVER1"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER2, LeanLocalization.GetTranslationText("DRIVER2"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER3, LeanLocalization.GetTranslationText("DRIVER3"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER4, LeanLocalization.GetTranslationText("DRIVER4"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER5, LeanLocalization.GetTranslationText("DRIVER5"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER6, LeanLocalization.GetTranslationText("DRIVER6"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER7, LeanLocalization.GetTranslationText("DRIVER7"));
			tmpClubKeyName.Add (CLUB_TYPE.DRIVER8, LeanLocalization.GetTranslationText("DRIVER8"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD1, LeanLocalization.GetTranslationText("WOOD1"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD2, LeanLocalization.GetTranslationText("WOOD2"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD3, LeanLocalization.GetTranslationText("WOOD3"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD4, LeanLocalization.GetTranslationText("WOOD4"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD5, LeanLocalization.GetTranslationText("WOOD5"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD6, LeanLocalization.GetTranslationText("WOOD6"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD7, LeanLocalization.GetTranslationText("WOOD7"));
			tmpClubKeyName.Add (CLUB_TYPE.WOOD8, LeanLocalization.GetTranslationText("WOOD8"));

			tmpClubKeyName.Add (CLUB_TYPE.IRON1, LeanLocalization.GetTranslationText("IRON1"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON2, LeanLocalization.GetTranslationText("IRON2"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON3, LeanLocalization.GetTranslationText("IRON3"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON4, LeanLocalization.GetTranslationText("IRON4"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON5, LeanLocalization.GetTranslationText("IRON5"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON6, LeanLocalization.GetTranslationText("IRON6"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON7, LeanLocalization.GetTranslationText("IRON7"));
			tmpClubKeyName.Add (CLUB_TYPE.IRON8, LeanLocalization.GetTranslationText("IRON8"));
			tmpClubKeyName.Add (CLUB_TYPE.PW1, LeanLocalization.GetTranslationText("PW1"));
			tmpClubKeyName.Add (CLUB_TYPE.PW2, LeanLocalization.GetTranslationText("PW2"));
			tmpClubKeyName.Add (CLUB_TYPE.GW1, LeanLocalization.GetTranslationText("GW1"));
			tmpClubKeyName.Add (CLUB_TYPE.GW2, LeanLocalization.GetTranslationText("GW2"));
			tmpClubKeyName.Add (CLUB_TYPE.SW1, LeanLocalization.GetTranslationText("SW1"));
			tmpClubKeyName.Add (CLUB_TYPE.SW2, LeanLocalization.GetTranslationText("SW2"));
			tmpClubKeyName.Add (CLUB_TYPE.LW1, LeanLocalization.GetTranslationText("LW1"));
			tmpClubKeyName.Add (CLUB_TYPE.LW2, LeanLocalization.GetTranslationText("LW2"));
			clubKeyName = tmpClubKeyName;
		}

		/// <summary>
		/// Indexes the map directly, so it throws KeyNotFoundException for a type missing from the
		/// map or for any call made before InitDefaultClubKeyName.
		/// </summary>
		public static string GetDefaultClubNameWithType(CLUB_TYPE clubtype)
		{
			return clubKeyName [clubtype];
		}

		/// <summary>
		/// Matches only on exact, case-sensitive text. If no name matches, FirstOrDefault yields a
		/// default pair, whose Key is the enum's zero value. If two types share a translation,
		/// dictionary enumeration order decides which one is returned.
		/// </summary>
		public static CLUB_TYPE FindClubTypeWithName(string name)
		{
			return clubKeyName.FirstOrDefault(x => x.Value == name).Key;
		}
	}
}
