/*
 * Interns text: a locked pool maps each string to one Str, so equal text gives the same instance.
 * Equality and hashing still compare the text itself, so a Str that did not come from the pool
 * still matches as a dictionary key.
 */
using System.Collections.Generic;

namespace ni.utils.str
{
	/// <summary>
	/// Interned text: the same text always gives the same instance, so keys compare cheaply.
	/// </summary>
	public sealed class Str
	{
		private static readonly Dictionary<string, Str> myPool = new Dictionary<string, Str>();
		private static readonly object myLock = new object();

		public static readonly Str Empty = create("");

		private readonly string myText;

		private Str(string text)
		{
			myText = text;
		}

		public static Str create(string text)
		{
			// A null string gives a null Str and never enters the pool.
			if (text == null)
			{
				return null;
			}
			lock (myLock)
			{
				Str s;
				if (!myPool.TryGetValue(text, out s))
				{
					s = new Str(text);
					myPool.Add(text, s);
				}
				return s;
			}
		}

		public static bool isNullOrEmpty(Str text)
		{
			// ReferenceEquals is used because == is overloaded on Str.
			return ReferenceEquals(text, null) || text.myText.Length == 0;
		}

		public string String
		{
			get { return myText; }
		}

		public override string ToString()
		{
			return myText;
		}

		public override bool Equals(object obj)
		{
			Str other = obj as Str;
			return !ReferenceEquals(other, null) && other.myText == myText;
		}

		public override int GetHashCode()
		{
			return myText.GetHashCode();
		}

		public static bool operator ==(Str a, Str b)
		{
			// The same instance, or both null, is equal. After this check, a single null means not
			// equal.
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
			{
				return false;
			}
			return a.myText == b.myText;
		}

		public static bool operator !=(Str a, Str b)
		{
			return !(a == b);
		}
	}
}
