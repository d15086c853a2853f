/*
 * Returns a new single-entry list of cursor frame names on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameConfig
{
	public static class CursorAnimations
	{
		

		public static List<String> GetCursorFrames() {
			return new List<String>{ "cursor0_idle0" };
		}
	}
}
