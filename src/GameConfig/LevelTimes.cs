/*
 * Hands out a new array of fifteen time strings, each made of two digit groups joined by a colon.
 */
using System;


namespace GameConfig
{
	public static class LevelTimes {

		

		public static String[] GetLevelTimes() {
			return new String[] {"01:10","01:20","02:02","02:07","02:26","02:13","01:56","01:49","02:29","01:32","01:56","02:08","02:13","00:59","02:22"
			};
		}
	}
}
