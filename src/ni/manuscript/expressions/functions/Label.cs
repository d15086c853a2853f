using ni.serialization;
using ni.utils.str;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// A named place in a script, to jump to; running it does nothing.
	/// </summary>
	public class Label : ManuscriptFunction
	{
		public const string COMMAND_NAME = "label";
		private Str myLabelName;

		public Label() : base(COMMAND_NAME)
		{
		}

		public override IManuscriptExpression create()
		{
			return new Label();
		}

		public override void load(JsonSerializer arguments)
		{
			myLabelName = arguments.getStr("name");
		}

		public Str getLabelName()
		{
			return myLabelName;
		}

		protected override void start(Manuscript manuscript)
		{
		}

		/// <summary>
		/// Whether the data of a command is the label of that name.
		/// </summary>
		public static bool isLabel(JsonSerializer command, Str name)
		{
			return command.getString(Manuscript.COMMAND_KEY, null) == COMMAND_NAME && command.getStr("name") == name;
		}
	}
}
