/*
 * Message window that plays a sound when created and wires its OK_btn child, if present, to play a
 * second sound and destroy the window. It then fires the messageGodBoxCreated action event so
 * other code can react once the window exists.
 */
using ni.ui;
using UnityEngine;
using ni.game.based.ui;
using ni.game.gameresources.events;
using GameConfig;
namespace App.Popups
{
	public class GodBoxMessageWindow : UIWindowBaseObject
	{
        protected override void onCreated()
        {
            base.onCreated();
            GameContext.audioManager.playSound("flying scrolls", false, 8, false);
            NIButton niButton = this.getChildByName<NIButton>("OK_btn");

            if (niButton != null)
            {
                niButton.addListener(new NIButtonBase.onButtonPressed(this.OnOkButtonPressed));
            }
            GameContext.eventRouter.fireEvent<ActionEvent>(new ActionEvent("messageGodBoxCreated"));
        }
		private void OnOkButtonPressed(NIButtonBase button)
		{
			GameContext.audioManager.playSound("flying scrolls_1", false, 8, false);
			this.destroy();
		}
	}
}
