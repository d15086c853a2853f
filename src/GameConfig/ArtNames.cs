/*
 * Hands out a new array of seven art name strings on each call.
 */
using System;


namespace GameConfig
{
	public static class ArtNames {

		

		public static String[] GetArtNames() {
			return new String[] {"Art_1","Art_2","Art_3","Art_4","Art_5","Art_6","Art_7"
			};
		}
	}
}
