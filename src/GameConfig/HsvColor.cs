/*
 * Immutable colour in hue, saturation and value form; the constructor passes hue through
 * HsvClamp.clampHue and the other two through HsvClamp.clampComponent. Equality compares the three
 * floats exactly, and == and != defer to Equals.
 */
using System;
namespace GameConfig
{
	public struct HsvColor
	{
		public HsvColor(float hue, float saturation, float value)
		{
			this.Hue = HsvClamp.clampHue(hue);
			this.Saturation = HsvClamp.clampComponent(saturation);
			this.Value = HsvClamp.clampComponent(value);
		}
		public readonly float Hue;
		public readonly float Saturation;
		public readonly float Value;
	    public override bool Equals(object obj)
	    {
	        if (obj is HsvColor)
	        {
	            HsvColor other = (HsvColor)obj;
	            return other.Hue == this.Hue && other.Saturation == this.Saturation && other.Value == this.Value;
	        } else
	        {
	            return false;
	        }
	    }
		public override int GetHashCode()
		{
			// Weights hue, saturation and value so that each one shifts the hash: hue 0.5,
			// saturation 0.25 and value 1 give 500000 + 2500 + 100 = 502600.
			return (int)(this.Hue * 1000000f + this.Saturation * 10000f + this.Value * 100f);
		}
		public override string ToString()
		{
			return "HSV(" + this.Hue.ToString("f3") + "," + this.Saturation.ToString("f3") + "," + this.Value.ToString("f3") + ")";
		}
		public static bool operator ==(HsvColor a, HsvColor b)
		{
			return a.Equals(b);
		}
		public static bool operator !=(HsvColor a, HsvColor b)
		{
			return !a.Equals(b);
		}
	}
}
