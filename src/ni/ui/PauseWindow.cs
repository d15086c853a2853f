using GameConfig;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.ui;

namespace ni.ui
{
	/// <summary>
	/// Fired when the pause window opens and when it closes.
	/// </summary>
	public class PauseWindowEvent : AbstractEvent
	{
		public readonly bool isOpen;

		public PauseWindowEvent(bool isOpen)
		{
			this.isOpen = isOpen;
		}
	}

	/// <summary>
	/// The pause menu, opened once and then shown and hidden: while shown, gameplay stands still.
	/// Resume closes it; the map and menu buttons close it before their actions go out; restart
	/// asks first through its action, and the pause ends when the level is left. Closing it turns
	/// the tutorial scripts back on when they ran before it opened.
	/// </summary>
	public class PauseWindow : UIWindowBaseObject
	{
		private bool myOpen;

		protected override void onCreated()
		{
			base.onCreated();
			getChildByName<NIButtonBase>("ResumeButton").addListener(button => hideNow());
			getChildByName<NIButtonBase>("OptionsButton").addListener(button =>
				GameContext.windowManager.openWindowWithFog<OptionsWindow>(BaseBootManager.str_DataWindows_options, WindowType.System));
			getChildByName<NIButtonBase>("MapButton").addListener(button => hideNow());
			getChildByName<NIButtonBase>("MenuButton").addListener(button => hideNow());
			listenEvents<LevelUnLoadedEvent>(evt => hideNow());
		}

		protected override void onShow()
		{
			base.onShow();
			setOpen(true);
		}

		protected override void onHide()
		{
			base.onHide();
			setOpen(false);
		}

		public bool isOpen()
		{
			return myOpen;
		}

		private void setOpen(bool open)
		{
			if (myOpen == open)
			{
				return;
			}
			myOpen = open;
			if (!open && OptionsWindow.lastTutorialScriptsState)
			{
				ni.manuscript.ManuscriptEngine.enableScriptsForType(ni.game.logic.SystemStrings.str_tutorial, true);
			}
			GameContext.setGameplayPaused(open);
			GameContext.eventRouter.fireEvent(new PauseWindowEvent(open));
		}
	}
}
