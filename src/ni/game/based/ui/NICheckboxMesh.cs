using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// A box that shows its tick by its sequence: "checked" or "unchecked".
	/// </summary>
	public class NICheckboxMesh : NIButtonBaseMesh
	{
		private static readonly Str str_checked = Str.create("checked");
		private static readonly Str str_unchecked = Str.create("unchecked");

		public void setChecked(bool isChecked)
		{
			setSequence(isChecked ? str_checked : str_unchecked);
		}
	}
}
