using ni.utils.str;

namespace ni.game.based.ui
{
	/// <summary>
	/// A box ticked and unticked by clicks, before its listeners hear of the click; it shows its
	/// tick by its sequence: "checked" or "unchecked".
	/// </summary>
	public class NICheckboxMesh : NIButtonBaseMesh
	{
		private static readonly Str str_checked = Str.create("checked");
		private static readonly Str str_unchecked = Str.create("unchecked");
		private bool myChecked;

		protected override void init()
		{
			base.init();
			setChecked(false);
			addListener(sender => setChecked(!myChecked));
		}

		public void setChecked(bool isChecked)
		{
			myChecked = isChecked;
			setSequence(isChecked ? str_checked : str_unchecked);
		}

		public bool isChecked()
		{
			return myChecked;
		}
	}
}
