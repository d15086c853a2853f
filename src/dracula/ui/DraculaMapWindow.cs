using GameConfig;
using ni.core;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui
{
	/// <summary>
	/// One fabric for the map, the extra map and the debug map: the window tells which it is by
	/// the name the window manager gives it, the last part of its path.
	/// </summary>
	public class DraculaMapWindowFabric : BaseObjectFabric<DraculaMapWindow>
	{
		public DraculaMapWindowFabric() : base(false, true)
		{
		}
	}

	/// <summary>
	/// A map: a button a level, showing its title and stars and playing it, with the level's
	/// name in a popup on hovering. The map holds the regular levels and the extra map the extra
	/// ones, each open up to the first not passed; the debug map opens every level.
	/// </summary>
	public class DraculaMapWindow : UIWindowBase
	{
		private static readonly Str str_levelNumberKey = Str.create("%level_number%");
		private const int ButtonsInRow = 10;
		private MapInfoPopup myInfoPopup;

		protected override void onCreated()
		{
			base.onCreated();
			myInfoPopup = createObject<MapInfoPopup>(this);
			myInfoPopup.initialize(ConfigValues.MapInfoPopupShowTimeout(), ConfigValues.MapInfoPopupHideTimeout(), 0.25f);

			int regularMaps = GameConfig2.getMaxRegularMaps();
			int firstLevel = 1;
			int lastLevel = regularMaps;
			int firstNotPassed = LogicHelper.getFirstNotPassedLevel();
			if (isWindowOf(BaseBootManager.str_DataWindows_mapExtra))
			{
				firstLevel = regularMaps + 1;
				lastLevel = regularMaps + GameConfig2.getMaxExtraMaps();
				firstNotPassed = LogicHelper.getFirstNotPassedExtraLevel();
			}
			else if (isWindowOf(BaseBootManager.str_DataWindows_debugMap))
			{
				lastLevel = regularMaps + GameConfig2.getMaxExtraMaps();
				firstNotPassed = lastLevel;
			}
			bool allOpen = GameConfig2.isDebug() && GameConfig2.unlockAllLevels();
			for (int level = firstLevel; level <= lastLevel; level++)
			{
				createLevelButton(level, level - firstLevel, allOpen || level <= firstNotPassed);
			}
		}

		private bool isWindowOf(Str path)
		{
			return path.String.EndsWith("/" + getName());
		}

		private void createLevelButton(int level, int index, bool enabled)
		{
			NIButtonMesh button = createObject<NIButtonMesh>(this);
			button.setName("Level" + level);
			button.transform.localPosition = new Vector3(index % ButtonsInRow - (ButtonsInRow - 1) / 2f, 2.5f - index / ButtonsInRow, 0);
			button.BUTTON_ACTION = "PLAY_LEVEL_" + level;
			button.setEnabled(enabled);

			string title = EELevelObject.getLevelTitle(level);
			TextObjectTMP titleText = createObject<TextObjectTMP>(button);
			titleText.setName("Title");
			titleText.setTextAsIs(title);

			int stars = LogicHelper.getLevelStars(level);
			for (int i = 0; i < 3; i++)
			{
				MeshAnimatorObject star = createObject<MeshAnimatorObject>(button);
				star.setName("Star" + i);
				star.setSequence(i < stars ? SystemStrings.str_idle1 : SystemStrings.str_idle0);
			}

			string popupText = string.Format(GameContext.locale.getText(str_levelNumberKey), title);
			button.addOnHoverEnterDelegate(delegate
			{
				myInfoPopup.setTexts(popupText);
				myInfoPopup.showPopup(button.transform.localPosition + new Vector3(0, ConfigValues.MapInfoPopupOffsetY() / 100f, -1f), -1);
			});
			button.addOnHoverLeaveDelegate(delegate
			{
				myInfoPopup.hidePopup(false, -1);
			});
		}

		protected override void setBackButtonPosition()
		{
			DraculaUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
		}
	}
}
