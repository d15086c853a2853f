using b;
using D;
using GameConfig;
using ni.game.gameresources.events;
using ni.game.logic.features;
using ni.serialization;

namespace ni.game.logic.actions
{
	/// <summary>
	/// Keeps a number in the current player's profile, as a thing found on a level, and tells the
	/// game by the ActionEvent it names, if any.
	/// </summary>
	public class SetProfileValueAction : ActionBase
	{
		private string myKey;
		private int myValue;
		private string myAction;

		public override void loadFromJson(JsonSerializer json)
		{
			base.loadFromJson(json);
			myKey = json.getString("key", null);
			myValue = (int)json.getFloat("value", 1);
			myAction = json.getString("action", null);
		}

		public override ActionBase createInstance()
		{
			return new SetProfileValueAction();
		}

		public override void process(FeatureBase feature, Entity entity, VoidCallback complete)
		{
			base.process(feature, entity, complete);
			if (checkAllConditions(entity))
			{
				GameContext.userProfile.setIntValue(myKey, myValue);
				if (myAction != null)
				{
					GameContext.eventRouter.fireEvent(new ActionEvent(myAction));
				}
			}
			complete();
		}
	}
}
