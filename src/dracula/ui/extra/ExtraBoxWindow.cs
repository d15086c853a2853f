/*
 * Runs an extras window with four categories (level guides, concept art, music and a collection)
 * that all share one scrolling slider. Each category button stores its own name and calls setup,
 * which stops any previewed track and resumes the saved music, marks the chosen button, rebuilds
 * the slider content for that category and makes the back button close the window. Picking a level
 * from the guide list swaps the slider to that level's guide, shows left/right navigation, and
 * makes the back button return to the list. Music rows play tracks from the extra audio folder,
 * and a job scheduled with 200 keeps the playing row's scroll, progress bar and time in step. Art
 * and music rows can copy a file into a documents folder and show the saved path in a text bar
 * that hides after 5000. Destroying the window restores the music that was playing before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using b;
using GameConfig;
using ni;
using ni.animation.mesh;
using ni.camera;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.ui;
using ni.ui.std;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace dracula.ui.extra
{
    /// <summary>
    /// Window whose whole state lives in the fields below; setup rebuilds the slider from
    /// myActiveButtonName, and the music fields hold the track being previewed, so they stay
    /// consistent only while restoreMusic runs before each category change.
    /// </summary>
    public class ExtraBoxWindow : UIWindowBase
    {
        /// <summary>
        /// Starts from the game save path, but onCreated replaces it with "&lt;Documents&gt;/My
        /// Games/&lt;COMPANY_NAME&gt;/&lt;PRODUCT_NAME with ':' as '.'&gt;". That folder is where
        /// the Download buttons copy art and music, creating it first if it does not exist.
        /// </summary>
        public static string EXTRA_CONTENT_SAVES_PATH = GameContext.getSavePath() + "/Extra Content";
        
        /// <summary>
        /// Window resource opened by the Fullscreen button of a concept art row.
        /// </summary>
        private static readonly Str str_DataWindows_ExtraBoxArtView = Str.create("Data/Windows/extra/ExtraBoxArtView");
        /// <summary>
        /// Mesh given to the category button whose name matches myActiveButtonName;
        /// str_btnExtraDefault below goes on every other category button.
        /// </summary>
        private static readonly Str str_btnExtraChosen = Str.create("btn0");
        private static readonly Str str_btnExtraDefault = Str.create("btn1");
        /// <summary>
        /// Holds only those category buttons that onCreated actually found as children, so
        /// updateButtonStates loops over the buttons that are present.
        /// </summary>
        private List<NIButtonMesh> myButtons = new List<NIButtonMesh>();
        
        /// <summary>
        /// Child names of the category buttons, which also serve as the category keys matched in
        /// updateSelectedCategory. Index 0 (GuideButton) is the default category, and it is where
        /// the back button and the guides menu button return to.
        /// </summary>
        private static List<Str> myButtonsNames = new List<Str>
        {
            Str.create("GuideButton"),
            Str.create("ConceptArtButton"),
            Str.create("MusicButton"),
            Str.create("CollectionButton")
        };

        /// <summary>
        /// Mesh shown on a guide row's level button while that level is still locked.
        /// </summary>
        private static readonly Str str_smextraguidelock = Str.create("d9smextraguidelock");

        /// <summary>
        /// Locale key compared with GameConfig2.getLanguage() to pick the larger per-character
        /// height factor in showGuideForLevel.
        /// </summary>
        private static readonly Str strKoLocalekey = Str.create("ko");

        /// <summary>
        /// The single slider whose content container every category, and the single-level guide
        /// view, reset and refill.
        /// </summary>
        private NISlideAreaNew mySlider;
        /// <summary>
        /// Name of the selected category button. setup, updateButtonStates and the music update job
        /// all read it, and the job only refreshes rows while it equals "MusicButton".
        /// </summary>
        private Str myActiveButtonName = Str.Empty;
        
        /// <summary>
        /// Bar that shows the "saved to" message after a download; it starts hidden and a 5000 job
        /// hides it again.
        /// </summary>
        private MeshAnimator myTextBar;
        private TextObjectTMP myTextBarInfoText;
        
        private int myFirstNotPassedLevel;
        
        /// <summary>
        /// Folder and name of the music that was playing when the music category opened.
        /// restoreMusic plays them again and then clears them.
        /// </summary>
        private string mySavedMusicPath;
        private Str mySavedMusicName;
        
        /// <summary>
        /// Parallel arrays indexed by music row id: file names from SceneNames and display times
        /// from LevelTimes. resetMusicItem indexes the times with the row id, so the times array
        /// needs at least as many entries as the names array.
        /// </summary>
        private Str[] myExtraMusicFileNames;
        private string[] myExtraMusicTimes;

        
        /// <summary>
        /// Row id of the track being previewed, or -1 when none is; the play handler,
        /// resetMusicItem and the update job compare row ids against it.
        /// </summary>
        private int myPlayedTrackID = -1;

        /// <summary>
        /// Parallel to myExtraCollectionItemRes by row id. The names build the localization keys
        /// for an item's name and "_desc" text, while the Res entries give the icon mesh.
        /// </summary>
        private List<Str> myExtraCollectionItemNames = new List<Str>
        {
            Str.create("sugarskull"),
            Str.create("scaryscarecrow"),
            Str.create("pumpkinlantern"),
            Str.create("tombstone"),
            Str.create("blackcat"),
            Str.create("poisonedapples"),
            Str.create("vampirefangbag"),
            Str.create("ridercard")
        };
        
        private List<Str> myExtraCollectionItemRes = new List<Str>
        {
            Str.create("sugarskull"),
            Str.create("scaryscarecrow"),
            Str.create("pumpkinlantern"),
            Str.create("tombstone"),
            Str.create("blackcat"),
            Str.create("poisonedapples"),
            Str.create("vampirefangbag"),
            Str.create("ridercard")
        };
        
        /// <summary>
        /// Art file names loaded when the concept art category opens, indexed by row id; both the
        /// Download path and the fullscreen path are built from them.
        /// </summary>
        private string[] myExtraArtFileNames;

        /// <summary>
        /// Handle of the one-shot job that hides the text bar. It is removed before a new one is
        /// added, so a second download restarts the 5000 countdown instead of letting an earlier
        /// job hide the new message.
        /// </summary>
        private JobHandle myCancelShowTextBarMultilineJob;
        /// <summary>
        /// Handle of the repeating music-progress job. Play replaces it, Pause removes it, and
        /// restoreMusic removes it and sets it to null.
        /// </summary>
        private JobHandle myUpdateMusicTimeJob;

        /// <summary>
        /// Last known playback fraction for the playing track, or -1 when none is saved. Pause
        /// records it so resetMusicItem can redraw a paused row at the same spot, and it is reset
        /// to -1 when a track ends.
        /// </summary>
        private float mySavedPercentage = -1f;

        private NIButtonMesh myLeftButton;
        private NIButtonMesh myRightButton;
        private NIButtonMesh myMenuButton;

        private MeshAnimatorObject myLevelTextContainer;
        private TextObjectTMP myLevelText;
        /// <summary>
        /// Wires the window's children and shows the guide list. mySlider has to be fetched before
        /// the setup call, because setup fills it. The destroy handler calls restoreMusic, so
        /// closing the window while a track is previewed brings back the earlier music and cancels
        /// the update job.
        /// </summary>
        protected override void onCreated()
        {
            base.onCreated();
            // Rebuilds the save folder on each window creation. Backslashes become '/', so the
            // "/My Games/..." parts below join in a single style.
            EXTRA_CONTENT_SAVES_PATH = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments).Replace("\\", "/");
            // ':' in the product name becomes '.', which keeps the folder name valid on Windows,
            // where ':' is not allowed in file names.
            EXTRA_CONTENT_SAVES_PATH += "/My Games/" + GameContext.COMPANY_NAME + "/" + GameContext.PRODUCT_NAME.Replace(":", ".");
            myTextBar = getChildByName<MeshAnimator>("TextBar");
            if (myTextBar != null)
            {
                // The text bar stays hidden until a download shows a message.
                myTextBar.setActive(false);
                myTextBarInfoText = getChildByName<TextObjectTMP>("InfoText");
            }

            MeshAnimatorObject backgroundFill = getChildByName<MeshAnimatorObject>("backgroundFill");
            if (backgroundFill != null)
            {
                // Gives the window background the same rotated white-pixel fill that
                // updateButtonBack applies to rows, tinted with the window's own colour.
                backgroundFill.myMeshAnimator.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
                var d9White = GameContext.resourceManager.getAsset<Texture>(SystemStrings.str_whitePixelPath);
                backgroundFill.myMeshAnimator.rendererHolder.setTexture(d9White.get());
                backgroundFill.myMeshAnimator.rendererHolder.setRGBT(new Vector4(0.2706f, 0.2627f, 0.4784f, 1.0f));
                backgroundFill.myMeshAnimator.rendererHolder.updateShader();
            }

            for (var i = 0; i < myButtonsNames.Count; i++)
            {
                var button = getChildByName<NIButtonMesh>(myButtonsNames[i].String);
                if (button != null)
                {
                    myButtons.Add(button);
                    // Each category button stores its own child name as the active key and
                    // rebuilds through setup, so a click on the current category reloads it.
                    button.addListener(btn =>
                    {
                        myActiveButtonName = Str.create(btn.getName());
                        setup();
                    });
                }
            }
            
            myLeftButton = getChildByName<NIButtonMesh>("LeftButton");
            myRightButton = getChildByName<NIButtonMesh>("RightButton");
            myLevelTextContainer = getChildByName<MeshAnimatorObject>("leveltext");
            myLevelText = getChildByName<TextObjectTMP>("levelName");
            
            myMenuButton = getChildByName<NIButtonMesh>("guidesMenuButton");
            if (myMenuButton != null)
            {
                // The guides menu button, shown only while a single guide is open, goes back to
                // the guide list the same way the back button does there.
                myMenuButton.addListener(btn =>
                {
                    myActiveButtonName = myButtonsNames[0];
                    setup();
                });
            }

            // Navigation arrows, level title and menu button belong to the single-guide view, so
            // they start hidden.
            setActiveLevelGuideControls(false);

            myActiveButtonName = myButtonsNames[0];
            mySlider = getChildByName<NISlideAreaNew>("NISlideAreaNew");
    
            myFirstNotPassedLevel = LogicHelper.getFirstNotPassedExtraLevel();
            setup();

            addDestroyHandler(new HookHandler(() => restoreMusic()));
        }

        /// <summary>
        /// Shows or hides the controls of the single-guide view together, skipping any that
        /// onCreated did not find.
        /// </summary>
        private void setActiveLevelGuideControls(bool isActive)
        {
            if (myLeftButton != null)
            {
                myLeftButton.setActive(isActive);
            }

            if (myRightButton != null)
            {
                myRightButton.setActive(isActive);
            }

            if (myLevelTextContainer != null)
            {
                myLevelTextContainer.setActive(isActive);
            }
            
            if (myMenuButton != null)
            {
                myMenuButton.setActive(isActive);
            }
        }

        /// <summary>
        /// Order matters here. restoreMusic runs first, so a previewed track stops and the earlier
        /// music is already playing again before openMusicCategory records the current music as the
        /// one to restore. updateButtonStates also hides the guide navigation before the new
        /// content is built.
        /// </summary>
        private void setup()
        {
            restoreMusic();
            updateButtonStates();
            updateSelectedCategory();
            mySlider.setWheelEnabled(true);
            setBackButtonCloseWindow();
        }

        /// <summary>
        /// Puts the message into the info text, then re-lays out the bar, because the bar's width
        /// and height are read after the text changes.
        /// </summary>
        private void setupHorizontalBar(string text)
        {
            if (myTextBarInfoText != null)
            {
                myTextBarInfoText.setText(text);
            }
            setBottomPanelPositionAndSize();
        }

        /// <summary>
        /// Sizes nothing itself. It reads the bar's window size and places the bar's left edge at
        /// -width/2 + 0.5 and its height above the camera's bottom edge, with the text centred
        /// inside the bar. For example, width 10 and height 2 give bar local position (-4.5,
        /// getMinY() + 2) and text local position (5, -1).
        /// </summary>
        public void setBottomPanelPositionAndSize()
        {
            if (myTextBar != null && myTextBarInfoText != null)
            {
                var textBarTextWidth = myTextBar.getWindowWidth();
                var textBarTextHeight = myTextBar.getWindowHeight();
                myTextBar.transform.position = PositionHelper.setX(myTextBar.transform.position, -textBarTextWidth / 2f);
                var localPos = myTextBarInfoText.transform.localPosition;
                myTextBarInfoText.transform.localPosition = new Vector3(textBarTextWidth / 2f, -textBarTextHeight / 2f, localPos.z);
                var tarPos = myTextBar.transform.localPosition;
                // This local position is the final placement of the bar; the x set just above is
                // replaced here.
                myTextBar.transform.localPosition = new Vector3(
                    -textBarTextWidth  / 2f + 0.5f,
                    CameraUtils.getMinY() + textBarTextHeight,
                    tarPos.z
                );
            }
        }

        /// <summary>
        /// Fills one guide-list row for a real level number (not a row id): title, stars, times,
        /// and either a working level button or the lock mesh. Level 1 is always available. Any
        /// other level needs the one before it completed, so level 5 unlocks once level 4 is
        /// completed, unless both the debug flag and the unlock-all flag are set.
        /// </summary>
        private void setupGuideButton(int levelNumber, BaseObject item)
        {
            //--- сброс значения текста на имя уровня
            var textLabel = item.getChildByName<TextObjectTMP>("level_txt");
            textLabel.setActive(true);
            textLabel.setTextAsIs(string.Format(GameContext.locale.getText(Str.create("%level_number%")), EELevelObject.getLevelTitle(levelNumber)));
            
            var savedUserName = GameContext.currentPlayerName();
            
            //--- отображаем количество звезд
            var stars = GameContext.userProfile.getIntValue(savedUserName + "_STARS_LEVEL_" + levelNumber);
            // The saved star count for the player and level lights the first stars. For example,
            // stars = 2 gives idle1 on star0 and star1 and idle0 on star2; a count of 0 leaves all
            // three at idle0.
            for (var i = 0; i < 3; i++)
            {
                var star = item.getChildByName<MeshAnimatorObject>("star" + i);
                star.setSequence(i < stars ? SystemStrings.str_idle1 : SystemStrings.str_idle0);
                // Star meshes inside the slider get the same stencil settings as every other mesh
                // placed in the slider content.
                correctStencilMask(star.myMeshAnimator);
            }

            setTimeValues(levelNumber, item);
            
            var isLevelAvailable = true;
            if (levelNumber > 1)
            {
                isLevelAvailable = LogicHelper.isLevelWasCompletedFullNumber(levelNumber - 1); 
            }
            var levelButton = item.getChildByName<NIButtonMesh>("level_btn");
            if (GameConfig2.isDebug() && GameConfig2.unlockAllLevels() || isLevelAvailable)
            {
                if (levelButton != null)
                {
                    levelButton.setEnabled(true);
                    levelButton.setMesh(Str.create("d9smextraguide" + levelNumber));
                    correctStencilMask(levelButton.myMeshAnimator);
                    // Listeners are cleared first, so setting up the same row again leaves a
                    // single handler.
                    levelButton.removeAllListeners();
                    levelButton.addListener((btn) =>
                    {
                        // The handler captures this row's levelNumber; it opens that level's guide
                        // in the shared slider and then enables the arrows for that level.
                        showGuideForLevel(levelNumber, this, mySlider);
                        setupNavigationButtons(levelNumber);
                    });
                }
            }
            else
            {
                if (levelButton != null)
                {
                    levelButton.setEnabled(false);
                    levelButton.setMesh(str_smextraguidelock);
                    correctStencilMask(levelButton.myMeshAnimator);
                }
            }
        }
        
        /// <summary>
        /// Replaces the slider content with a single item holding one level's guide text, logo and
        /// resource amounts, then makes the back button return to the guide list. The subtitle
        /// replaces every "{}" in the localized label with the level title.
        /// </summary>
        public void showGuideForLevel(int levelNumber, BaseObject parent, NISlideAreaNew slideArea)
        {
            parent.getChildByName<TextObjectTMP>("subTitle")
                .setTextAsIs(GameContext.locale.localize("%level_guide_label%").Replace("{}", EELevelObject.getLevelTitle(levelNumber).ToString()));
            slideArea.resetContent();
            var contentContainer = slideArea.getContentContainer();
            contentContainer.setGridItemTemplate("Data/Windows/extra/ExtraPassingLevel");
            contentContainer.setParameters(1, 0, 0.1f, 0.1f);
            //--- оценка высоты, нужна для корректного размера контейнера с текстом
            var guideTextString = GameContext.locale.localize("%level_" + levelNumber + "_guide%");
            
            if (GameConfig2.getLanguage() == strKoLocalekey)
            {
                // Korean text gets 0.02 per character against 0.008 for other languages. A
                // 500-character guide gives 4.5 + 10 = 14.5 in Korean and 4.5 + 4 = 8.5 otherwise.
                contentContainer.setItemHeight(4.5f + (guideTextString.Length * 0.02f));
            }
            else
            {
                contentContainer.setItemHeight(4.5f + (guideTextString.Length * 0.008f));
            }
            
            contentContainer.setup(1, delegate(int id0, IWindowControl control0)
            {
                var baseObject = (BaseObject) control0;
                baseObject.getChildByName<TextObjectTMP>("guide_txt").setText(guideTextString);
                var guideLogo = baseObject.getChildByName<MeshAnimatorObject>("LevelLogo");
                if (guideLogo != null)
                {
                    guideLogo.setMesh(Str.create("d9extraguide" + levelNumber));
                    correctStencilMask(guideLogo.myMeshAnimator);
                }
                var levelData = GameContext.getBootManager().getGameDataModel().getLevelData(levelNumber);
                var resources = GameContext.logicManager.getVariables(SystemStrings.str_resource);
                // Each resource variable with a non-negative order fills the icon and text
                // children that carry that order as a suffix. For example, order 2 fills
                // resourceIcon2 and resourceText2. Variables with a negative order, or whose
                // children are missing, are skipped.
                for (var i = 0; i < resources.Count; i++)
                {
                    var varName = resources[i].getName();
                    var varOrder = GameContext.getBootManager().getGameDataModel().getResourceOrder(varName);
                    if (varOrder >= 0)
                    {
                        var resourceIcon = baseObject.getChildByName<MeshAnimatorObject>("resourceIcon" + varOrder);
                        var resourceText = baseObject.getChildByName<TextObjectTMP>("resourceText" + varOrder);
                        if (resourceText != null && resourceIcon != null)
                        {
                            resourceIcon.setMesh(LogicHelper.getIconName(varName));
                            correctStencilMask(resourceIcon.myMeshAnimator);
                            // A level with no saved value for the resource shows 0.
                            var value = 0;
                            var savedValue = levelData.getVariableValue(varName);
                            if (savedValue != null)
                            {
                                value = TypeConvert.asInt(savedValue);
                            }
                            resourceText.setTextAsIs(StringUtils.formatInt(value));
                        }
                    }
                }
            });
            slideArea.setWheelEnabled(true);
            setBackButtonReturnToGuideList();
        }

        /// <summary>
        /// Used while a single guide is open: the back button then returns to the guide list
        /// through setup instead of closing the window.
        /// </summary>
        private void setBackButtonReturnToGuideList()
        {
            var backButtonMesh = getBackButtonMesh();
            backButtonMesh.removeAllListeners();
            backButtonMesh.addListener(btn =>
            {
                myActiveButtonName = myButtonsNames[0];
                setup();
            });
        }
        
        /// <summary>
        /// Restores the back button's close behaviour, which depends on its BUTTON_ACTION:
        /// "CLOSE_WINDOW" destroys the window directly, "CLOSE_WINDOW_WITH_SHADING" closes it with
        /// the shading tween, and any other action does nothing.
        /// </summary>
        protected void setBackButtonCloseWindow()
        {
            var backButtonMesh = getBackButtonMesh();
            backButtonMesh.removeAllListeners();
            backButtonMesh.addListener(btn =>
            {
                if (btn.BUTTON_ACTION == "CLOSE_WINDOW")
                {
                    destroy();
                }
                else if (btn.BUTTON_ACTION == "CLOSE_WINDOW_WITH_SHADING")
                {
                    UIHelper.destroyWindowWithShadingTween(this);
                }
            });
        }

        /// <summary>
        /// Sets the mask to 255 and the comparison to 3 on a mesh's renderer, then refreshes the
        /// shader so the change is applied. Every mesh placed inside the slider's content goes
        /// through this.
        /// </summary>
        private static void correctStencilMask(MeshAnimator meshAnimator)
        {
            meshAnimator.rendererHolder.StencilMask = 255;
            meshAnimator.rendererHolder.StencilComp = 3;
            meshAnimator.rendererHolder.updateShader();
        }

        /// <summary>
        /// Shows the single-guide controls and rewires the arrows for levelNumber. Each arrow opens
        /// the neighbouring level and calls this method again, so the handlers always capture the
        /// level being shown. The arrows step by level number, so the separator row of the list is
        /// never reached.
        /// </summary>
        private void setupNavigationButtons(int levelNumber)
        {
            setActiveLevelGuideControls(true);
            if (myLeftButton != null && myRightButton != null)
            {
                myLeftButton.removeAllListeners();
                myRightButton.removeAllListeners();
                // Left is enabled from level 2 upward, so level 1 has no previous guide.
                myLeftButton.setEnabled(levelNumber > 1);
                myLeftButton.addListener(b =>
                {
                    var prevLevelNumber = levelNumber - 1;
                    showGuideForLevel(prevLevelNumber, this, mySlider);
                    setupNavigationButtons(prevLevelNumber);
                });
                // Right is enabled below the last level (regular + extra maps) and only while the
                // level comes before the first unpassed level, unless both debug unlock flags are
                // set. With 10 regular maps, 5 extra maps and first unpassed level 7, level 6 can
                // move right but level 7 and level 15 cannot.
                myRightButton.setEnabled(levelNumber < GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps() && 
                                         (levelNumber < LogicHelper.getFirstNotPassedLevel() || GameConfig2.isDebug() && GameConfig2.unlockAllLevels()));
                myRightButton.addListener(b =>  
                {
                    var nextLevelNumber = levelNumber + 1;
                    showGuideForLevel(nextLevelNumber, this, mySlider);
                    setupNavigationButtons(nextLevelNumber);
                });
            }
        }
        

        /// <summary>
        /// Play and pause buttons share one spot in a music row; this helper and showPauseButton
        /// each show one of them and hide the other.
        /// </summary>
        private void showPlayButton(BaseObject item)
        {
            var pauseButton = item.getChildByName<NIButtonMesh>("PauseButton");
            if (pauseButton != null)
            {
                pauseButton.setActive(false);
            }

            var playButton = item.getChildByName<NIButtonMesh>("PlayButton");
            if (playButton != null)
            {
                playButton.setActive(true);
            }
        }

        private void showPauseButton(BaseObject item)
        {
            var pauseButton = item.getChildByName<NIButtonMesh>("PauseButton");
            if (pauseButton != null)
            {
                pauseButton.setActive(true);
            }

            var playButton = item.getChildByName<NIButtonMesh>("PlayButton");
            if (playButton != null)
            {
                playButton.setActive(false);
            }
        }

        /// <summary>
        /// Redraws one music row from the shared playback state. Rows other than myPlayedTrackID
        /// show Play, a zeroed scroll and progress bar, and a hidden scroll control. The playing
        /// row shows either its saved or its live position. A null control is skipped, which covers
        /// getVisibleItemView callers that pass a row that is not on screen.
        /// </summary>
        private void resetMusicItem(int id, IWindowControl control)
        {
            var item = (BaseObject)control;
            if (item != null)
            {
                var trackTime = item.getChildByName<TextObjectTMP>("trackTime");
                if (trackTime != null)
                {
                    // Shows the track's full-length text from LevelTimes; for the playing row,
                    // updatePlayingItemUI then replaces it with the elapsed time.
                    trackTime.setTextAsIs(myExtraMusicTimes[id]);
                }
                var trackScroll = item.getChildByName<NIScrollMesh>("TrackScroll");
                
                if (id != myPlayedTrackID)
                {
                    showPlayButton(item);
                    if (trackScroll != null)
                    {
                        trackScroll.setPercentage(0f);
                        trackScroll.showControlButton(false);
                        NIProgressbarMesh scrollProgress = item.getChildByName<NIProgressbarMesh>("scrollProgress");
                        if (scrollProgress != null)
                        {
                            scrollProgress.setValue(0);
                        }
                    }
                }
                else
                {
                    // When audio reports isMusicStopped(), the track is treated as paused, so the last saved
                    // percentage is shown with a Play button; otherwise live progress is shown
                    // with Pause.
                    if (GameContext.audioManager.isMusicStopped())
                    {
                        updatePlayingItemUI(item, mySavedPercentage);
                        showPlayButton(item);
                    }
                    else
                    {
                        updatePlayingItemUI(item);
                        showPauseButton(item);
                    }
                    if (trackScroll != null)
                    {
                        trackScroll.showControlButton(true);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the row's scroll and progress bar to the playback fraction and shows the elapsed
        /// time, computed as music length × 1000 × fraction in milliseconds. For example, a length
        /// of 120 and fraction 0.25 give 30000. Only a positive setPercentage overrides the live
        /// position, so the default -1 or a saved 0 both fall back to getMusicPosition.
        /// </summary>
        private void updatePlayingItemUI(BaseObject playingItem, float setPercentage = -1f)
        {
            var trackScroll = playingItem.getChildByName<NIScrollMesh>("TrackScroll");
            var scrollProgress = playingItem.getChildByName<NIProgressbarMesh>("scrollProgress");
            var trackTime = playingItem.getChildByName<TextObjectTMP>("trackTime");
            var percentage = GameContext.audioManager.getMusicPosition();
            if (setPercentage > 0f)
            {
                percentage = setPercentage;
            }

            // The shown fraction is remembered on each refresh, so a later redraw can reuse it.
            mySavedPercentage = percentage;
                
            // A scroll the user is dragging is left alone, so the refresh job does not pull the
            // handle away from the pointer. The progress bar below is also frozen while dragging,
            // and the scroll's change delegate updates it instead.
            if (trackScroll != null && !trackScroll.isDragged())
            {
                trackScroll.setPercentage(percentage);
            }
            
            if (scrollProgress != null && trackScroll != null && !trackScroll.isDragged())
            {
                scrollProgress.setValue(percentage);
            }
            if (trackTime != null)
            {
                trackTime.setTextAsIs(StringUtils.millisecondsToMMSSTimeString((int)(GameContext.audioManager.getMusicLength() * 1000f * percentage)));
            }
        }

        /// <summary>
        /// Builds one collection row per entry of myExtraCollectionItemNames. The row id picks the
        /// icon mesh from the Res list and the text keys from the names list, and the icon sequence
        /// is 1 for collected items and 0 otherwise.
        /// </summary>
        private void openCollectionCategory()
        {
            setTextAsIs("subTitle", GameContext.locale.localize("%collection_btn%"));
            mySlider.resetContent();
            var contentContainer = mySlider.getContentContainer();
            contentContainer.setGridItemTemplate("Data/Windows/extra/ExtraBoxCollection");
            contentContainer.setParameters(1, 0, 0.1f, 0.3f);
            contentContainer.setup(
                (uint)myExtraCollectionItemNames.Count,
                (id, control) =>
                {
                    var collectionItemPreview = myExtraCollectionItemRes[id];
                    var itemName = StringUtils.asLocalizationKey(myExtraCollectionItemNames[id].String);
                    var itemDescriptionName = StringUtils.asLocalizationKey(myExtraCollectionItemNames[id].String + "_desc");
                    var itemStatus = getCollectionItemStatus(id);
                    var item = (BaseObject) control;
                    var icon = item.getChildByName<MeshAnimatorObject>("icon");
                    if (icon != null)
                    {
                        icon.setMesh(collectionItemPreview);
                        icon.setSequence(itemStatus ? 1 : 0);
                        correctStencilMask(icon.myMeshAnimator);
                    }

                    var itemNameText = item.getChildByName<TextObjectTMP>("item_name");
                    if (itemNameText != null)
                    {
                        itemNameText.setText(itemName);
                    }
                    
                    var itemDescriptionText = item.getChildByName<TextObjectTMP>("item_desc");
                    if (itemDescriptionText != null)
                    {
                        itemDescriptionText.setText(itemDescriptionName);
                    }
                }
            );
        }

        /// <summary>
        /// Maps row id 0–7 to the profile flag whose number is id + 1, and counts an item as
        /// collected when the stored value is above 0. Any other id reports not collected.
        /// </summary>
        private bool getCollectionItemStatus(int id)
        {
            var userProfile = GameContext.userProfile;
            switch (id)
            {
                case 0:
                    return userProfile.getIntValue("gnome1_collected") > 0;;
                case 1:
                    return userProfile.getIntValue("gnome2_collected") > 0;;
                case 2:
                    return userProfile.getIntValue("gnome3_collected") > 0;;
                case 3:
                    return userProfile.getIntValue("gnome4_collected") > 0;;
                case 4:
                    return userProfile.getIntValue("gnome5_collected") > 0;;
                case 5:
                    return userProfile.getIntValue("gnome6_collected") > 0;;
                case 6:
                    return userProfile.getIntValue("gnome7_collected") > 0;;
                case 7:
                    return userProfile.getIntValue("gnome8_collected") > 0;;
            }
            return false;
        }

        /// <summary>
        /// Builds one row per art name. Download copies the big image to "&lt;save
        /// folder&gt;/&lt;localized product name&gt; &lt;art name&gt;.jpg" and shows the path in
        /// the text bar. Fullscreen opens the art view window on the big image for the current
        /// language.
        /// </summary>
        private void openConceptArtCategory()
        {
            setTextAsIs("subTitle", GameContext.locale.localize("%concept_art_btn%"));
            myExtraArtFileNames = ArtNames.GetArtNames();
            
            // The language code is part of the folder, so saving and fullscreen both use the image
            // set for the current language.
            var artBigPath = "Extra/Textures/ArtBig/" + GameConfig2.getLanguage();
            mySlider.resetContent();
            var contentContainer = mySlider.getContentContainer();
            contentContainer.setGridItemTemplate("Data/Windows/extra/ExtraBoxArt");
            contentContainer.setParameters(1, 0, 0.1f, 0.3f);
            contentContainer.setup(
                (uint) myExtraArtFileNames.Length,
                (id, control) =>
            {
                var item = (BaseObject) control;
                updateButtonBack(item, id);
                var icon = item.getChildByName<MeshAnimatorObject>("icon");
                if (icon != null)
                {
                    // Row thumbnails are numbered from 1, so row id 0 uses mesh number 1.
                    icon.setMesh(Str.create("d9smextraart" + (id + 1)));
                    correctStencilMask(icon.myMeshAnimator);
                }

                var saveButton = item.getChildByName<NIButtonMesh>("DownloadButton");
                if (saveButton != null)
                {
                    saveButton.removeAllListeners();
                    saveButton.addListener(btn =>
                    {

                        // The save folder is created on first use; CreateDirectory also makes
                        // missing parent folders.
                        if (!Directory.Exists(EXTRA_CONTENT_SAVES_PATH))
                        {
                            Directory.CreateDirectory(EXTRA_CONTENT_SAVES_PATH);
                        }
                        var savedPath = EXTRA_CONTENT_SAVES_PATH + "/" + GameContext.locale.localize("%ProductName%").Replace(":", ".") + " " +
                                        myExtraArtFileNames[id] + ".jpg";
                        GameContext.resourceManager.copyResourceToFile(Str.create(artBigPath + Path.DirectorySeparatorChar + myExtraArtFileNames[id]), savedPath);
                        var localizedMessage = GameContext.locale.localize("%extra_art_saved_to%");
                        // Only the first "{}" in the localized message is replaced with the saved
                        // path.
                        localizedMessage = StringUtils.replaceFirst(localizedMessage, "{}", savedPath);
                        setupHorizontalBar(localizedMessage);
                        if (myTextBar != null)
                        {
                            // The pending hide job is removed before the bar is shown again, so
                            // the new message gets the full 5000 before it is hidden.
                            GameContext.jobProcessor.removeJob(myCancelShowTextBarMultilineJob);
                            myTextBar.setActive(true);
                        }
                        myCancelShowTextBarMultilineJob = GameContext.jobProcessor.addJob(5000, () =>
                        {
                            if (myTextBar != null)
                            {
                                myTextBar.setActive(false);
                            }
                        }, "ShowHorizontalBarJob", false);
                    });
                }

                var fullscreenButton = item.getChildByName<NIButtonMesh>("FullscreenButton");
                if (fullscreenButton != null)
                {
                    fullscreenButton.removeAllListeners();
                    fullscreenButton.addListener(btn =>
                    {
                        var artViewWindow = GameContext.windowManager.openWindow<ArtViewWindow>(str_DataWindows_ExtraBoxArtView, WindowType.System, null, false);
                        artViewWindow.setPicturePath(Str.create(artBigPath + Path.DirectorySeparatorChar + myExtraArtFileNames[id]));
                        // The callback passed to run sets the fullscreen button back to its up
                        // state.
                        artViewWindow.run(() =>
                        {
                            if (fullscreenButton != null)
                            {
                                fullscreenButton.setState(NIButtonStates.up);
                            }
                        });
                        var backButtonMesh = getBackButtonMesh();
                        if (backButtonMesh != null)
                        {
                            // The back button is disabled while the art view is open and
                            // re-enabled by the art window's destroy handler, so back cannot act
                            // on this window underneath the art view.
                            backButtonMesh.setEnabled(false);
                            artViewWindow.addDestroyHandler(new HookHandler(() =>
                            {
                                backButtonMesh.setEnabled(true);
                            }));
                        }
                    });
                }

            }
            );
        }

        /// <summary>
        /// Loads the track names and times and records the music currently playing, which
        /// restoreMusic resumes later. It then builds one row per track with Download, Play and
        /// Pause buttons. Rows are drawn through resetMusicItem, so a row built while its track is
        /// playing shows that track's progress.
        /// </summary>
        private void openMusicCategory()
        {
            setTextAsIs("subTitle", GameContext.locale.localize("%music_btn%"));
            myExtraMusicFileNames = SceneNames.GetSceneNames();
            myExtraMusicTimes = LevelTimes.GetLevelTimes();
            mySavedMusicName = GameContext.audioManager.getMusicName();
            mySavedMusicPath = GameContext.audioManager.getMusicFolder();
            mySlider.resetContent();
            var contentContainer = mySlider.getContentContainer();
            contentContainer.setGridItemTemplate("Data/Windows/extra/ExtraBoxMusic");
            contentContainer.setParameters(1, 0, 0.1f, 0.1f);
            contentContainer.setup(
                (uint)myExtraMusicFileNames.Length,
                (id, control) =>
                {
                    var item = (BaseObject) control;
                    updateButtonBack(item, id);
                    var compositionText = item.getChildByName<TextObjectTMP>("composition_txt");
                    if (compositionText != null)
                    {
                        compositionText.setText(StringUtils.asLocalizationKey("MUSIC_FILE_" + myExtraMusicFileNames[id]));
                    }
                    
                    var saveButton = item.getChildByName<NIButtonMesh>("DownloadButton");
                    if (saveButton != null)
                    {
                        saveButton.removeAllListeners();
                        saveButton.addListener(btn =>
                        {
                            if (!Directory.Exists(EXTRA_CONTENT_SAVES_PATH))
                            {
                                Directory.CreateDirectory(EXTRA_CONTENT_SAVES_PATH);
                            }
                            // The saved file takes the localized track title, while the copy reads
                            // the raw file name from the "Extra/Audio/Bin/" folder.
                            var trackName = GameContext.locale.localize(StringUtils.asLocalizationKey("MUSIC_FILE_" + myExtraMusicFileNames[id]));
                            var savedPath = EXTRA_CONTENT_SAVES_PATH + "/" + GameContext.locale.localize("%ProductName%").Replace(":", ".") + " " +
                                            trackName + ".mp3";
                            GameContext.resourceManager.copyResourceToFile(Str.create("Extra/Audio/Bin/" + myExtraMusicFileNames[id]), savedPath);

                            var localizedMessage = GameContext.locale.localize("%extra_music_saved_to%");
                            localizedMessage = StringUtils.replaceFirst(localizedMessage, "{}", savedPath);
                            setupHorizontalBar(localizedMessage);
                            if (myTextBar != null)
                            {
                                GameContext.jobProcessor.removeJob(myCancelShowTextBarMultilineJob);
                                myTextBar.setActive(true);
                            }

                            myCancelShowTextBarMultilineJob = GameContext.jobProcessor.addJob(5000, () =>
                            {
                                if (myTextBar != null)
                                {
                                    myTextBar.setActive(false);
                                }
                            }, "ShowHorizontalBarJob", false);
                        });
                    }
                    
                    var pauseButton = item.getChildByName<NIButtonMesh>("PauseButton");
                    if (pauseButton != null)
                    {
                        pauseButton.removeAllListeners();
                        pauseButton.addListener(btn =>
                        {
                            // The position is saved before stopping, so resetMusicItem can redraw
                            // this row paused at the same place. The handle is removed but not set
                            // to null, and the next Play replaces it.
                            mySavedPercentage = GameContext.audioManager.getMusicPosition();
                            GameContext.audioManager.setMusicPlaying(false);
                            showPlayButton(item);
                            if (myUpdateMusicTimeJob != null)
                            {
                                GameContext.jobProcessor.removeJob(myUpdateMusicTimeJob);
                            }
                        });
                    }
                    
                    var playButton = item.getChildByName<NIButtonMesh>("PlayButton");
                    if (playButton != null)
                    {
                        playButton.removeAllListeners();
                        playButton.addListener(btn =>
                        {
                            // Pressing Play on the track that was already selected resumes from
                            // the current music position. A different track is rewound to 0 first,
                            // so it does not inherit the previous track's position.
                            var prevTrackID = myPlayedTrackID;
                            if (prevTrackID == id)
                            {
                                GameContext.audioManager.playMusic(myExtraMusicFileNames[id], false, "Extra/Audio/Mp3");
                            }
                            else
                            {
                                GameContext.audioManager.setMusicPosition(0f);
                                
                                GameContext.audioManager.playMusic(myExtraMusicFileNames[id], false, "Extra/Audio/Mp3");
                            }
                            myPlayedTrackID = id;

                            // The new row and the previous row are both redrawn, so the old row
                            // drops back to Play with a zeroed scroll while the new one shows
                            // Pause.
                            var playingItem = (BaseObject) mySlider.getContentContainer().getVisibleItemView(myPlayedTrackID);
                            resetMusicItem(myPlayedTrackID, playingItem);
                            if (prevTrackID != -1)
                            {
                                resetMusicItem(prevTrackID, mySlider.getContentContainer().getVisibleItemView(prevTrackID));
                            }

                            var trackScroll = playingItem.getChildByName<NIScrollMesh>("TrackScroll");
                            var scrollProgress = playingItem.getChildByName<NIProgressbarMesh>("scrollProgress");
                            var trackTime = playingItem.getChildByName<TextObjectTMP>("trackTime");
                            if (trackScroll != null)
                            {
                                // Releasing the scroll seeks the music to the dropped fraction,
                                // while dragging only moves the progress bar. The progress bar
                                // then catches up with the live position on the next job run.
                                trackScroll.setChangeCompletedScrollDelegate(() =>
                                {
                                    GameContext.audioManager.setMusicPosition(trackScroll.getPercentage());
                                });

                                trackScroll.setChangeScrollDelegate(() =>
                                {
                                    if (scrollProgress != null)
                                    {
                                        scrollProgress.setValue(trackScroll.getPercentage());
                                    }
                                });
                            }

                            // Any earlier progress job is removed before a new one is scheduled,
                            // so only one job updates the playing row.
                            if (myUpdateMusicTimeJob != null)
                            {
                                GameContext.jobProcessor.removeJob(myUpdateMusicTimeJob);
                            }
                            // Scheduled with 200 and the flag set to true, unlike the hide job.
                            // The row is looked up again on each run, because the slider may have
                            // scrolled since Play was pressed.
                            myUpdateMusicTimeJob = GameContext.jobProcessor.addJob(200, () =>
                            {
                                if (myActiveButtonName.String == "MusicButton" && myPlayedTrackID != -1)
                                {
                                    playingItem = (BaseObject) mySlider.getContentContainer().getVisibleItemView(myPlayedTrackID);
                                    if (playingItem != null)
                                    {
                                        updatePlayingItemUI(playingItem);
                                    }
                                
                                    // When audio reports isMusicStopped() during playback the track is treated
                                    // as finished: the row is reset, the saved position cleared
                                    // and this job cancels itself.
                                    if (GameContext.audioManager.isMusicStopped())
                                    {
                                        mySavedPercentage = -1.0f;
                                        var tempId = myPlayedTrackID;
                                        GameContext.audioManager.setMusicPlaying(false);
                                        myPlayedTrackID = -1;
                                        resetMusicItem(tempId, mySlider.getContentContainer().getVisibleItemView(tempId));
                                        if (myUpdateMusicTimeJob != null)
                                        {
                                            GameContext.jobProcessor.removeJob(myUpdateMusicTimeJob);
                                        }
                                    }
                                }
                            }, "UpdateMusicTimeJob", true);
                        });
                    }
                    
                    // Each built row is drawn immediately from the current playback state.
                    resetMusicItem(id, item);
                }
            );
        }

        /// <summary>
        /// Builds regular + extra + 1 rows, where the extra row is the separator between regular
        /// and extra levels. Each row gets alternating shading, and setupGuideButton fills it with
        /// its level number.
        /// </summary>
        private void openGuideCategory()
        {
            setTextAsIs("subTitle", GameContext.locale.localize("%level_guide_btn%"));
            mySlider.resetContent();
            var contentContainer = mySlider.getContentContainer();
            contentContainer.setGridItemTemplate("Data/Windows/extra/ExtraBoxGuideButton");
            contentContainer.setParameters(1, 0, 0.1f, 0);
            contentContainer.setup((uint)(GameConfig2.getMaxRegularMaps() + GameConfig2.getMaxExtraMaps() + 1), delegate(int id, IWindowControl control)
            {
                var item = (BaseObject) control;
                var textLabel = item.getChildByName<TextObjectTMP>("TextLabel");
                updateButtonBack(item, id);
                // The row at index getMaxRegularMaps() is the separator label, so stars, button and level text
                // are hidden on it.
                if (id == GameConfig2.getMaxRegularMaps())
                {
                    textLabel.setActive(true);
                    item.getChildByName<MeshAnimatorObject>("star0").setActive(false);
                    item.getChildByName<MeshAnimatorObject>("star1").setActive(false);
                    item.getChildByName<MeshAnimatorObject>("star2").setActive(false);
                    item.getChildByName<NIButtonMesh>("level_btn").setActive(false);
                    item.getChildByName<TextObjectTMP>("level_txt").setActive(false);
                }
                else
                {
                    textLabel.setActive(false);
                    item.getChildByName<MeshAnimatorObject>("star0").setActive(true);
                    item.getChildByName<MeshAnimatorObject>("star1").setActive(true);
                    item.getChildByName<MeshAnimatorObject>("star2").setActive(true);
                    item.getChildByName<NIButtonMesh>("level_btn").setActive(true);
                    item.getChildByName<TextObjectTMP>("level_txt").setActive(true);
                    // Rows before the separator show levels id+1; rows after it show level id,
                    // since the separator takes one index. E.g. with getMaxRegularMaps()=10, row 0 is level 1,
                    // row 10 is the label and row 11 is level 11.
                    setupGuideButton((id < GameConfig2.getMaxRegularMaps()) ? id + 1 : id, item);
                }
            });
        }

        /// <summary>
        /// Gives a slider row the rotated white-pixel fill and alternates the tint by index parity,
        /// so rows 0 and 2 share one shade and rows 1 and 3 the other. The stencil settings are
        /// applied last, after the tint.
        /// </summary>
        private void updateButtonBack(BaseObject item, int index)
        {
            MeshAnimatorObject backgroundFill = item.getChildByName<MeshAnimatorObject>("backgroundFill");
            if (backgroundFill != null)
            {
                backgroundFill.myMeshAnimator.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
                var d9White = GameContext.resourceManager.getAsset<Texture>(SystemStrings.str_whitePixelPath);
                backgroundFill.myMeshAnimator.rendererHolder.setTexture(d9White.get());;
                
                backgroundFill.myMeshAnimator.transform.rotation = Quaternion.Euler(0f, 0f, 45f);
                if (index % 2 == 0)
                {
                    backgroundFill.myMeshAnimator.rendererHolder.setRGBT(new Vector4(0.2706f, 0.2627f, 0.4784f, 1.0f));
                }
                else
                {
                    backgroundFill.myMeshAnimator.rendererHolder.setRGBT(new Vector4(0.2392f, 0.2196f, 0.4471f, 1.0f));
                }
                correctStencilMask(backgroundFill.myMeshAnimator);
            }
        }

        /// <summary>
        /// Opens the category whose button name is active. A name that matches none of the four
        /// leaves the slider content as it was.
        /// </summary>
        private void updateSelectedCategory()
        {
            if (myActiveButtonName.String == "GuideButton")
            {
                openGuideCategory();
            }
            else if (myActiveButtonName.String == "MusicButton")
            {
                openMusicCategory();
            }
            else if (myActiveButtonName.String == "CollectionButton")
            {
                openCollectionCategory();
            }
            else if (myActiveButtonName.String == "ConceptArtButton")
            {
                openConceptArtCategory();
            }
        }

        /// <summary>
        /// Marks the category button whose name equals myActiveButtonName with the chosen mesh and
        /// every other one with the default mesh. It then hides the single-guide controls, which
        /// every category change passes through.
        /// </summary>
        private void updateButtonStates()
        {
            for (var i = 0; i < myButtons.Count; i++)
            {
                if (myButtons[i].getName() == myActiveButtonName.String)
                {
                    myButtons[i].setMesh(str_btnExtraChosen);
                }
                else
                {
                    myButtons[i].setMesh(str_btnExtraDefault);
                }
            }
            setActiveLevelGuideControls(false);
        }
        
        
        /// <summary>
        /// Fills a guide row's times when the level timer is active. The three-star target is
        /// stored in seconds and multiplied by 1000, so 95 becomes 95000 milliseconds; the player's
        /// best time is read from the profile as milliseconds. A level with no data shows a target
        /// of 0.
        /// </summary>
        private void setTimeValues(int levelNumber, BaseObject item)
        {
            var savedUserName = GameContext.currentPlayerName();
            // When isLevelTimerActive() is false the best-time and own-time labels and values are hidden rather
            // than filled.
            if (GameContext.isLevelTimerActive())
            {
                var levelData = GameContext.getBootManager().getGameDataModel().getLevelData(levelNumber);
                var levelTime = 0;
                if (levelData != null)
                {
                    levelTime = levelData.ThreeStarsLevelTime;
                }
                var bestTimeValue = item.getChildByName<TextObjectTMP>("best_time_value");
                if (bestTimeValue != null)
                {
                    bestTimeValue.setTextAsIs(StringUtils.millisecondsToMMSSTimeString(levelTime * 1000));
                }
                var levelGameTime = GameContext.userProfile.getIntValue(savedUserName + "_BEST_TIME_LEVEL_" + levelNumber);
                var myTimeValue = item.getChildByName<TextObjectTMP>("my_time_value");
                if (myTimeValue != null)
                {
                    myTimeValue.setTextAsIs(StringUtils.millisecondsToMMSSTimeString(levelGameTime));
                }
            }
            else
            {
                var bestTimeValue = item.getChildByName<TextObjectTMP>("best_time_label");
                if (bestTimeValue != null)
                {
                    bestTimeValue.setActive(false);
                }
                bestTimeValue = item.getChildByName<TextObjectTMP>("best_time_value");
                if (bestTimeValue != null)
                {
                    bestTimeValue.setActive(false);
                }
                var myTimeValue = item.getChildByName<TextObjectTMP>("my_time_label");
                if (myTimeValue != null)
                {
                    myTimeValue.setActive(false);
                }
                myTimeValue = item.getChildByName<TextObjectTMP>("my_time_value");
                if (myTimeValue != null)
                {
                    myTimeValue.setActive(false);
                }
            }
        }

        /// <summary>
        /// Undoes a music preview. The music recorded when the category opened starts again, and
        /// the saved name is cleared, so later calls do not restart it. The playing row id is reset
        /// to -1, and the progress job is removed and set to null. Calls from setup and from the
        /// destroy handler can both run safely after it has already been undone.
        /// </summary>
        private void restoreMusic()
        {
            if (!Str.isNullOrEmpty(mySavedMusicName))
            {
                GameContext.audioManager.playMusic(mySavedMusicName, true, mySavedMusicPath);
                mySavedMusicName = Str.Empty;
                mySavedMusicPath = "";
            }
            myPlayedTrackID = -1;
            if (myUpdateMusicTimeJob != null)
            {
                GameContext.jobProcessor.removeJob(myUpdateMusicTimeJob);
                myUpdateMusicTimeJob = null;
            }
        }
    }
}
