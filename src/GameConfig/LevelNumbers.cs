/*
 * Turns a level number into display text through two lookup tables, falling back to the number's
 * own decimal text when the chosen table has no entry. The main table is built on the first call
 * and holds 1 through 100, each mapped to its own digits. The extra table starts empty. The
 * onlyExtra flag selects one table and never both.
 */
using System;
using System.Collections.Generic;


namespace GameConfig
{

	public static class LevelNumbers {

		/// <summary>
		/// Null until the first GetLevelNumberName call fills it.
		/// </summary>
		private static Dictionary<Int32, String> myLevelNumName;

		/// <summary>
		/// Unlike the main table, this one is created by its initializer and gets no entries in
		/// this class, so onlyExtra lookups reach the fallback.
		/// </summary>
		private static Dictionary<Int32, String> myExtraLevelNumName = new Dictionary<Int32, string>();

	    public static String GetLevelNumberName(Int32 number, bool onlyExtra = false)
		{
            // The null check makes the fill happen once. Running the Add calls a second time on
            // the same dictionary would throw ArgumentException for the duplicate keys.
            if (myLevelNumName == null)
		    {

                // Every entry equals number.ToString() for its key, e.g. 42 maps to "42", so for 1
                // to 100 the result matches the fallback text. Changing an entry here gives that
                // level a different label.
                myLevelNumName = new Dictionary<Int32, string>();
		        myLevelNumName.Add(1, "1");
                myLevelNumName.Add(2, "2");
                myLevelNumName.Add(3, "3");
                myLevelNumName.Add(4, "4");
                myLevelNumName.Add(5, "5");
                myLevelNumName.Add(6, "6");
                myLevelNumName.Add(7, "7");
                myLevelNumName.Add(8, "8");
                myLevelNumName.Add(9, "9");
                myLevelNumName.Add(10, "10");
                myLevelNumName.Add(11, "11");
                myLevelNumName.Add(12, "12");
                myLevelNumName.Add(13, "13");
                myLevelNumName.Add(14, "14");
                myLevelNumName.Add(15, "15");
                myLevelNumName.Add(16, "16");
                myLevelNumName.Add(17, "17");
                myLevelNumName.Add(18, "18");
                myLevelNumName.Add(19, "19");
                myLevelNumName.Add(20, "20");
                myLevelNumName.Add(21, "21");
                myLevelNumName.Add(22, "22");
                myLevelNumName.Add(23, "23");
                myLevelNumName.Add(24, "24");
                myLevelNumName.Add(25, "25");
                myLevelNumName.Add(26, "26");
                myLevelNumName.Add(27, "27");
                myLevelNumName.Add(28, "28");
                myLevelNumName.Add(29, "29");
                myLevelNumName.Add(30, "30");
                myLevelNumName.Add(31, "31");
                myLevelNumName.Add(32, "32");
                myLevelNumName.Add(33, "33");
                myLevelNumName.Add(34, "34");
                myLevelNumName.Add(35, "35");
                myLevelNumName.Add(36, "36");
                myLevelNumName.Add(37, "37");
                myLevelNumName.Add(38, "38");
                myLevelNumName.Add(39, "39");
                myLevelNumName.Add(40, "40");
                myLevelNumName.Add(41, "41");
                myLevelNumName.Add(42, "42");
                myLevelNumName.Add(43, "43");
                myLevelNumName.Add(44, "44");
                myLevelNumName.Add(45, "45");
                myLevelNumName.Add(46, "46");
                myLevelNumName.Add(47, "47");
                myLevelNumName.Add(48, "48");
                myLevelNumName.Add(49, "49");
                myLevelNumName.Add(50, "50");
                myLevelNumName.Add(51, "51");
                myLevelNumName.Add(52, "52");
                myLevelNumName.Add(53, "53");
                myLevelNumName.Add(54, "54");
                myLevelNumName.Add(55, "55");
                myLevelNumName.Add(56, "56");
                myLevelNumName.Add(57, "57");
                myLevelNumName.Add(58, "58");
                myLevelNumName.Add(59, "59");
                myLevelNumName.Add(60, "60");
                myLevelNumName.Add(61, "61");
                myLevelNumName.Add(62, "62");
                myLevelNumName.Add(63, "63");
                myLevelNumName.Add(64, "64");
                myLevelNumName.Add(65, "65");
                myLevelNumName.Add(66, "66");
                myLevelNumName.Add(67, "67");
                myLevelNumName.Add(68, "68");
                myLevelNumName.Add(69, "69");
                myLevelNumName.Add(70, "70");
                myLevelNumName.Add(71, "71");
                myLevelNumName.Add(72, "72");
                myLevelNumName.Add(73, "73");
                myLevelNumName.Add(74, "74");
                myLevelNumName.Add(75, "75");
                myLevelNumName.Add(76, "76");
                myLevelNumName.Add(77, "77");
                myLevelNumName.Add(78, "78");
                myLevelNumName.Add(79, "79");
                myLevelNumName.Add(80, "80");
                myLevelNumName.Add(81, "81");
                myLevelNumName.Add(82, "82");
                myLevelNumName.Add(83, "83");
                myLevelNumName.Add(84, "84");
                myLevelNumName.Add(85, "85");
                myLevelNumName.Add(86, "86");
                myLevelNumName.Add(87, "87");
                myLevelNumName.Add(88, "88");
                myLevelNumName.Add(89, "89");
                myLevelNumName.Add(90, "90");
                myLevelNumName.Add(91, "91");
                myLevelNumName.Add(92, "92");
                myLevelNumName.Add(93, "93");
                myLevelNumName.Add(94, "94");
                myLevelNumName.Add(95, "95");
                myLevelNumName.Add(96, "96");
                myLevelNumName.Add(97, "97");
                myLevelNumName.Add(98, "98");
                myLevelNumName.Add(99, "99");
                myLevelNumName.Add(100, "100");
            }
		    // Guards against a null extra table. The initializer above normally keeps it non-null,
		    // and this only replaces a null with another empty dictionary.
		    if (myExtraLevelNumName == null)
		    {
		        myExtraLevelNumName = new Dictionary<int, string>();
		    }
            // Default result, used when the chosen table lacks the number: 0 gives "0", 250 gives
            // "250" and -3 gives "-3".
            String result = number.ToString();
            // Trace: (7) finds 7 in the main table and returns "7". (7, true) checks only the
            // extra table, misses and returns the fallback "7". (150) misses the main table and
            // returns "150".
            if (onlyExtra && myExtraLevelNumName.ContainsKey(number))
		    {
                // The ContainsKey guard matters: TryGetValue sets its out argument to null when
                // the key is missing, which would wipe the fallback text.
                myExtraLevelNumName.TryGetValue(number, out result);
            } else if (!onlyExtra && myLevelNumName.ContainsKey(number))
            {
                myLevelNumName.TryGetValue(number, out result);
            }
            return result;
		}
	}
}
