/*
 * Checks the ordering and ending of jobs, button listeners and event listeners on a bare framework
 * start, all logging into one shared list.
 */
using System.Collections.Generic;
using b;
using GameConfig;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources.events;
using Xunit;

namespace Tests
{
	public class FrameworkTests
	{
		[Fact]
		public void JobsListenersAndButtonsKeepTheirOrderAndEnds()
		{
			Game.start();
			List<string> log = new List<string>();
			// A delay of 0 still waits for the next frame, so the log is empty until frames(1).
			JobHandle once = GameContext.jobProcessor.addJob(0, () => log.Add("once"));
			JobHandle repeat = GameContext.jobProcessor.addJob(100, () => log.Add("repeat"), "repeat", true);
			Assert.Empty(log);
			Game.frames(1);
			Assert.Equal(new[] { "once" }, log);
			// The next 250 ms run the 100 ms repeating job twice, giving three entries; after both
			// jobs and a null handle are removed, no entry is added.
			Game.frames(250);
			Assert.Equal(3, log.Count);
			GameContext.jobProcessor.removeJob(repeat);
			GameContext.jobProcessor.removeJob(once);
			GameContext.jobProcessor.removeJob(null);
			Game.frames(250);
			Assert.Equal(3, log.Count);

			NIButtonMesh button = BaseObject.createObject<NIButtonMesh>();
			button.BUTTON_ACTION = "GO";
			// The listener runs before the button's ActionEvent is routed: Game.actions still
			// counts 0 when it logs, and "heard:GO" follows.
			button.addListener(b => log.Add("listener:" + Game.actions.Count));
			button.listenEvents<ActionEvent>(evt => log.Add("heard:" + evt.ACTION));
			Game.click(button);
			Assert.Equal(new[] { "listener:0", "heard:GO" }, log.GetRange(3, 2));

			// A disabled button fires nothing, and a destroyed one no longer hears events, so the
			// log stays at five.
			button.setEnabled(false);
			Game.click(button);
			button.setEnabled(true);
			button.destroy();
			GameContext.eventRouter.fireEvent(new ActionEvent("after"));
			Assert.Equal(5, log.Count);
		}
	}
}
