using GameConfig;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using UnityEngine;

namespace dracula.ui
{
	/// <summary>
	/// The profile's players and a name typed on the keyboard: a listed player clicked fills in
	/// its name, OK (or Enter) makes the named player, new or known, the current one. OK waits for
	/// a name; Cancel is there only when a current player can be kept.
	/// </summary>
	public class DraculaChangePlayerWindow : UIWindowBaseObject
	{
		private const int MAX_NAME_LENGTH = 16;
		private const float ROW_HEIGHT = 0.4f;

		private TextObjectTMP myNameText;
		private NIButtonMesh myOkButton;
		private string myName = "";

		protected override void onCreated()
		{
			base.onCreated();
			myNameText = getChildByName<TextObjectTMP>("NameText");
			myOkButton = getChildByName<NIButtonMesh>("OkButton");
			myOkButton.addListener(button => confirm());
			NIButtonMesh cancelButton = getChildByName<NIButtonMesh>("CancelButton");
			cancelButton.addListener(button => destroy());
			cancelButton.setActive(GameContext.userProfile.isCreated());
			createPlayerRows(getChildByName<BaseObject>("PlayersList"));
			setPlayerName("");
		}

		private void createPlayerRows(BaseObject list)
		{
			for (int i = 0; i < GameContext.userProfile.getNumberOfPlayers(); i++)
			{
				string player = GameContext.userProfile.getPlayerByInd(i);
				NIButtonMesh row = (NIButtonMesh)createObject(typeof(NIButtonMesh), "Player" + i, list, true);
				row.transform.localPosition = new Vector3(0, -i * ROW_HEIGHT, 0);
				row.addListener(button => setPlayerName(player));
				TextObjectTMP text = (TextObjectTMP)createObject(typeof(TextObjectTMP), "PlayerName" + i, row, true);
				text.setTextAsIs(player);
			}
		}

		public void setPlayerName(string name)
		{
			myName = name.Length > MAX_NAME_LENGTH ? name.Substring(0, MAX_NAME_LENGTH) : name;
			myNameText.setTextAsIs(myName);
			myOkButton.setEnabled(myName.Trim().Length > 0);
		}

		protected override void onUpdateEvent()
		{
			base.onUpdateEvent();
			foreach (char typed in Input.inputString)
			{
				if (typed == '\n' || typed == '\r')
				{
					confirm();
					return;
				}
				if (typed == '\b')
				{
					setPlayerName(myName.Length > 0 ? myName.Substring(0, myName.Length - 1) : myName);
				}
				else if (!char.IsControl(typed))
				{
					setPlayerName(myName + typed);
				}
			}
		}

		private void confirm()
		{
			if (GameContext.userProfile.changePlayer(myName))
			{
				destroy();
			}
		}
	}
}
