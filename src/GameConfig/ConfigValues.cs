/*
 * Loads game tuning values once from the Config/appConfig text resource and serves them in two
 * ways: a typed getter per key, and name lookups through GetInt, GetFloat, GetBool and GetString,
 * each backed by one map per type. Static field initializers run in textual order before the
 * static constructor, so json is parsed and the maps exist by the time LoadValues fills them.
 * LoadValues reads each key with the private parser for its type, caches it in a field and puts
 * the same value in the matching map. Missing keys give 0 for numbers and null for strings.
 */
using System;
using ni.serialization;
using ni.utils.json;
using ni.utils.math;
using UnityEngine;

namespace GameConfig {
  public static class ConfigValues {
    /// <summary>
    /// Must stay above json: static initializers run top to bottom, and json reads this path while
    /// it is being initialized.
    /// </summary>
    private static readonly ni.utils.str.Str strResPath = ni.utils.str.Str.create("Config/appConfig");

    /// <summary>
    /// Maps are keyed by the JSON key spelling, not the getter name, so
    /// GetFloat("booster_productionspeed_amulet") holds the same value as
    /// BoosterProductionSpeedAmulet().
    /// </summary>
    private static readonly Emotion.HashMap<ni.utils.str.Str, int> _intHashMap           = new Emotion.HashMap<ni.utils.str.Str, int>();
    private static readonly Emotion.HashMap<ni.utils.str.Str, float> _floatHashMap       = new Emotion.HashMap<ni.utils.str.Str, float>();
    private static readonly Emotion.HashMap<ni.utils.str.Str, bool> _boolHashMap         = new Emotion.HashMap<ni.utils.str.Str, bool>();
    /// <summary>
    /// String-valued keys map to Str, so a stored value can be null when getStr found no node.
    /// </summary>
    private static readonly Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str> _strHashMap = new Emotion.HashMap<ni.utils.str.Str, ni.utils.str.Str>();
    /// <summary>
    /// Parsed once while the type initializes; LoadValues reads every key from this instance.
    /// </summary>
    private static ni.serialization.JsonSerializer json = ni.serialization.JsonSerializer.createFromTextFile(strResPath, true);
    /// <summary>
    /// Runs on the first access to any static member of ConfigValues. If it or a field initializer
    /// throws, .NET wraps the error in TypeInitializationException, and every later use of the
    /// class throws again.
    /// </summary>
    static ConfigValues() {
      LoadValues();
    }

    /// <summary>
    /// Each key is read and then registered in its type's map under the same name, so the typed
    /// getter and the GetInt, GetFloat and GetString lookups agree. A new key needs both steps to
    /// be reachable by name. Calling this again re-reads the already loaded json and puts the same
    /// keys in the maps again, replacing them.
    /// </summary>
    public static void LoadValues() {
      // Each key is read independently from json, so entries can be added or reordered here
      // without affecting the others.
      _NewbieMode3StarsExtraTime = getInt("NewbieMode3StarsExtraTime");
        _intHashMap.put(ni.utils.str.Str.create("NewbieMode3StarsExtraTime"), _NewbieMode3StarsExtraTime);
      _boosterWorkerRunspeedAmuletTime = getInt("boosterWorkerRunspeedAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterWorkerRunspeedAmuletTime"), _boosterWorkerRunspeedAmuletTime);
      // The parser chosen here fixes both the field's type and which map receives the key, so
      // GetInt("CharacterSpeed") searches the int map, where this key is never put.
      _CharacterSpeed = getFloat("CharacterSpeed");
        _floatHashMap.put(ni.utils.str.Str.create("CharacterSpeed"), _CharacterSpeed);
      _TimeoutBuildingIncome = getInt("TimeoutBuildingIncome");
        _intHashMap.put(ni.utils.str.Str.create("TimeoutBuildingIncome"), _TimeoutBuildingIncome);
      // Read with getFloat, although its sibling boosterProduceAmuletTime uses getInt. Switching a
      // key to another parser also moves it to the other map.
      _booster_productionspeed_amulet = getFloat("booster_productionspeed_amulet");
        _floatHashMap.put(ni.utils.str.Str.create("booster_productionspeed_amulet"), _booster_productionspeed_amulet);
      _boosterProduceAmuletTime = getInt("boosterProduceAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterProduceAmuletTime"), _boosterProduceAmuletTime);
      _boosterWorkerJobspeedAmuletTime = getInt("boosterWorkerJobspeedAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterWorkerJobspeedAmuletTime"), _boosterWorkerJobspeedAmuletTime);
      _boosterStoneAmuletIncValue = getInt("boosterStoneAmuletIncValue");
        _intHashMap.put(ni.utils.str.Str.create("boosterStoneAmuletIncValue"), _boosterStoneAmuletIncValue);
      _achieveTooltipOffsetY = getFloat("achieveTooltipOffsetY");
        _floatHashMap.put(ni.utils.str.Str.create("achieveTooltipOffsetY"), _achieveTooltipOffsetY);
      _timeToShowAchieveFoundPopup = getInt("timeToShowAchieveFoundPopup");
        _intHashMap.put(ni.utils.str.Str.create("timeToShowAchieveFoundPopup"), _timeToShowAchieveFoundPopup);
      _boosterLevelupAmuletTime = getInt("boosterLevelupAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterLevelupAmuletTime"), _boosterLevelupAmuletTime);
      _boosterWorkerAddAmuletTime = getInt("boosterWorkerAddAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterWorkerAddAmuletTime"), _boosterWorkerAddAmuletTime);
      _booster_worker_add = getInt("booster_worker_add");
        _intHashMap.put(ni.utils.str.Str.create("booster_worker_add"), _booster_worker_add);
      _mapInfoPopupShowTimeout = getInt("mapInfoPopupShowTimeout");
        _intHashMap.put(ni.utils.str.Str.create("mapInfoPopupShowTimeout"), _mapInfoPopupShowTimeout);
      // getStr can return null for an absent key, and that null is stored in both the field and
      // the string map.
      _boosterStoneAmuletVariable = getStr("boosterStoneAmuletVariable");
        _strHashMap.put(ni.utils.str.Str.create("boosterStoneAmuletVariable"), _boosterStoneAmuletVariable);
      _boosterRunspeedAmuletTime = getInt("boosterRunspeedAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterRunspeedAmuletTime"), _boosterRunspeedAmuletTime);
      _WorkerIdleTimeAfterJob = getInt("WorkerIdleTimeAfterJob");
        _intHashMap.put(ni.utils.str.Str.create("WorkerIdleTimeAfterJob"), _WorkerIdleTimeAfterJob);
      _boosterStoneAmuletTime = getInt("boosterStoneAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterStoneAmuletTime"), _boosterStoneAmuletTime);
      _mapInfoPopupHideTimeout = getInt("mapInfoPopupHideTimeout");
        _intHashMap.put(ni.utils.str.Str.create("mapInfoPopupHideTimeout"), _mapInfoPopupHideTimeout);
      _boosterJobspeedAmuletTime = getInt("boosterJobspeedAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterJobspeedAmuletTime"), _boosterJobspeedAmuletTime);
      _mapInfoPopupOffsetY = getInt("mapInfoPopupOffsetY");
        _intHashMap.put(ni.utils.str.Str.create("mapInfoPopupOffsetY"), _mapInfoPopupOffsetY);
      // Just another int read from the file; nothing here derives it from the number of booster
      // keys.
      _boostersCount = getInt("boostersCount");
        _intHashMap.put(ni.utils.str.Str.create("boostersCount"), _boostersCount);
      _booster_worker_jobspeed_amulet = getFloat("booster_worker_jobspeed_amulet");
        _floatHashMap.put(ni.utils.str.Str.create("booster_worker_jobspeed_amulet"), _booster_worker_jobspeed_amulet);
      _WorkerMAName = getStr("WorkerMAName");
        _strHashMap.put(ni.utils.str.Str.create("WorkerMAName"), _WorkerMAName);
      _maxWorkerIconsToShow = getInt("maxWorkerIconsToShow");
        _intHashMap.put(ni.utils.str.Str.create("maxWorkerIconsToShow"), _maxWorkerIconsToShow);
      _LevelCompletedEventDelay = getInt("LevelCompletedEventDelay");
        _intHashMap.put(ni.utils.str.Str.create("LevelCompletedEventDelay"), _LevelCompletedEventDelay);
      _booster_worker_add_amulet = getInt("booster_worker_add_amulet");
        _intHashMap.put(ni.utils.str.Str.create("booster_worker_add_amulet"), _booster_worker_add_amulet);
      _booster_runspeed_amulet = getFloat("booster_runspeed_amulet");
        _floatHashMap.put(ni.utils.str.Str.create("booster_runspeed_amulet"), _booster_runspeed_amulet);
      _comment = getStr("comment");
        _strHashMap.put(ni.utils.str.Str.create("comment"), _comment);
      _booster_jobspeed_amulet = getFloat("booster_jobspeed_amulet");
        _floatHashMap.put(ni.utils.str.Str.create("booster_jobspeed_amulet"), _booster_jobspeed_amulet);
      _boosterProductionspeedAmuletTime = getInt("boosterProductionspeedAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterProductionspeedAmuletTime"), _boosterProductionspeedAmuletTime);
      _boosterWoodAmuletIncValue = getInt("boosterWoodAmuletIncValue");
        _intHashMap.put(ni.utils.str.Str.create("boosterWoodAmuletIncValue"), _boosterWoodAmuletIncValue);
      _timeToBlinkCraftButton = getInt("timeToBlinkCraftButton");
        _intHashMap.put(ni.utils.str.Str.create("timeToBlinkCraftButton"), _timeToBlinkCraftButton);
      _boosterGatherAmuletTime = getInt("boosterGatherAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterGatherAmuletTime"), _boosterGatherAmuletTime);
      _boosterVerticalProgressbarTime = getInt("boosterVerticalProgressbarTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterVerticalProgressbarTime"), _boosterVerticalProgressbarTime);
      _booster_worker_runspeed_amulet = getFloat("booster_worker_runspeed_amulet");
        _floatHashMap.put(ni.utils.str.Str.create("booster_worker_runspeed_amulet"), _booster_worker_runspeed_amulet);
      _boosterWoodAmuletTime = getInt("boosterWoodAmuletTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterWoodAmuletTime"), _boosterWoodAmuletTime);
      _boosterHorizontalProgressbarTime = getInt("boosterHorizontalProgressbarTime");
        _intHashMap.put(ni.utils.str.Str.create("boosterHorizontalProgressbarTime"), _boosterHorizontalProgressbarTime);
      _boosterWoodAmuletVariable = getStr("boosterWoodAmuletVariable");
        _strHashMap.put(ni.utils.str.Str.create("boosterWoodAmuletVariable"), _boosterWoodAmuletVariable);
      _boosterInfoPopupLifetime = getInt("boosterInfoPopupLifetime");
        _intHashMap.put(ni.utils.str.Str.create("boosterInfoPopupLifetime"), _boosterInfoPopupLifetime);
      _WorkerSpeed = getFloat("WorkerSpeed");
        _floatHashMap.put(ni.utils.str.Str.create("WorkerSpeed"), _WorkerSpeed);
      // Last key loaded. A new key added here also needs its private field and typed getter below.
      _ToddySpeed = getFloat("ToddySpeed");
        _floatHashMap.put(ni.utils.str.Str.create("ToddySpeed"), _ToddySpeed);
    }
    /// <summary>
    /// Every field below is written only by LoadValues. Its getter returns the cached value without
    /// touching json, so a value stays fixed until LoadValues runs again.
    /// </summary>
    private static int _NewbieMode3StarsExtraTime;
    public static int NewbieMode3StarsExtraTime() {
      return _NewbieMode3StarsExtraTime;
    }

    private static float _ToddySpeed;
    public static float ToddySpeed() {
      return _ToddySpeed;
    }

    private static int _boosterWorkerRunspeedAmuletTime;
    public static int BoosterWorkerRunspeedAmuletTime() {
      return _boosterWorkerRunspeedAmuletTime;
    }

    private static float _CharacterSpeed;
    public static float CharacterSpeed() {
      return _CharacterSpeed;
    }

    private static int _TimeoutBuildingIncome;
    public static int TimeoutBuildingIncome() {
      return _TimeoutBuildingIncome;
    }

    private static float _booster_productionspeed_amulet;
    public static float BoosterProductionSpeedAmulet() {
      return _booster_productionspeed_amulet;
    }

    private static int _boosterProduceAmuletTime;
    public static int BoosterProduceAmuletTime() {
      return _boosterProduceAmuletTime;
    }

    private static int _boosterWorkerJobspeedAmuletTime;
    public static int BoosterWorkerJobspeedAmuletTime() {
      return _boosterWorkerJobspeedAmuletTime;
    }

    private static int _boosterStoneAmuletIncValue;
    public static int BoosterStoneAmuletIncValue() {
      return _boosterStoneAmuletIncValue;
    }

    private static float _achieveTooltipOffsetY;
    public static float AchieveTooltipOffsetY() {
      return _achieveTooltipOffsetY;
    }

    private static int _timeToShowAchieveFoundPopup;
    public static int TimeToShowAchieveFoundPopup() {
      return _timeToShowAchieveFoundPopup;
    }

    private static int _boosterLevelupAmuletTime;
    public static int BoosterLevelupAmuletTime() {
      return _boosterLevelupAmuletTime;
    }

    private static int _boosterWorkerAddAmuletTime;
    public static int BoosterWorkerAddAmuletTime() {
      return _boosterWorkerAddAmuletTime;
    }

    private static int _booster_worker_add;
    public static int BoosterWorkerAdd() {
      return _booster_worker_add;
    }

    private static int _mapInfoPopupShowTimeout;
    public static int MapInfoPopupShowTimeout() {
      return _mapInfoPopupShowTimeout;
    }

    /// <summary>
    /// May return null when the key was absent from the config, unlike the numeric getters, which
    /// fall back to 0.
    /// </summary>
    private static ni.utils.str.Str _boosterStoneAmuletVariable;
    public static ni.utils.str.Str BoosterStoneAmuletVariable() {
      return _boosterStoneAmuletVariable;
    }

    private static int _boosterRunspeedAmuletTime;
    public static int BoosterRunspeedAmuletTime() {
      return _boosterRunspeedAmuletTime;
    }

    private static int _WorkerIdleTimeAfterJob;
    public static int WorkerIdleTimeAfterJob() {
      return _WorkerIdleTimeAfterJob;
    }

    private static int _boosterStoneAmuletTime;
    public static int BoosterStoneAmuletTime() {
      return _boosterStoneAmuletTime;
    }

    private static int _mapInfoPopupHideTimeout;
    public static int MapInfoPopupHideTimeout() {
      return _mapInfoPopupHideTimeout;
    }

    private static int _boosterJobspeedAmuletTime;
    public static int BoosterJobspeedAmuletTime() {
      return _boosterJobspeedAmuletTime;
    }

    private static int _mapInfoPopupOffsetY;
    public static int MapInfoPopupOffsetY() {
      return _mapInfoPopupOffsetY;
    }

    private static int _boostersCount;
    public static int BoostersCount() {
      return _boostersCount;
    }

    private static float _booster_worker_jobspeed_amulet;
    public static float BoosterWorkerJobspeedAmulet() {
      return _booster_worker_jobspeed_amulet;
    }

    private static ni.utils.str.Str _WorkerMAName;
    public static ni.utils.str.Str WorkerMAName() {
      return _WorkerMAName;
    }

    private static int _maxWorkerIconsToShow;
    public static int MaxWorkerIconsToShow() {
      return _maxWorkerIconsToShow;
    }

    private static int _LevelCompletedEventDelay;
    public static int LevelCompletedEventDelay() {
      return _LevelCompletedEventDelay;
    }

    private static int _booster_worker_add_amulet;
    public static int BoosterWorkerAddAmulet() {
      return _booster_worker_add_amulet;
    }

    private static float _booster_runspeed_amulet;
    public static float BoosterRunspeedAmulet() {
      return _booster_runspeed_amulet;
    }

    private static ni.utils.str.Str _comment;
    public static ni.utils.str.Str Comment() {
      return _comment;
    }

    private static float _booster_jobspeed_amulet;
    public static float BoosterJobspeedAmulet() {
      return _booster_jobspeed_amulet;
    }

    private static int _boosterProductionspeedAmuletTime;
    public static int BoosterProductionspeedAmuletTime() {
      return _boosterProductionspeedAmuletTime;
    }

    private static int _boosterWoodAmuletIncValue;
    public static int BoosterWoodAmuletIncValue() {
      return _boosterWoodAmuletIncValue;
    }

    private static int _timeToBlinkCraftButton;
    public static int TimeToBlinkCraftButton() {
      return _timeToBlinkCraftButton;
    }

    private static int _boosterGatherAmuletTime;
    public static int BoosterGatherAmuletTime() {
      return _boosterGatherAmuletTime;
    }

    private static int _boosterVerticalProgressbarTime;
    public static int BoosterVerticalProgressbarTime() {
      return _boosterVerticalProgressbarTime;
    }

    private static float _booster_worker_runspeed_amulet;
    public static float BoosterWorkerRunspeedAmulet() {
      return _booster_worker_runspeed_amulet;
    }

    private static int _boosterWoodAmuletTime;
    public static int BoosterWoodAmuletTime() {
      return _boosterWoodAmuletTime;
    }

    private static int _boosterHorizontalProgressbarTime;
    public static int BoosterHorizontalProgressbarTime() {
      return _boosterHorizontalProgressbarTime;
    }

    private static ni.utils.str.Str _boosterWoodAmuletVariable;
    public static ni.utils.str.Str BoosterWoodAmuletVariable() {
      return _boosterWoodAmuletVariable;
    }

    private static int _boosterInfoPopupLifetime;
    public static int BoosterInfoPopupLifetime() {
      return _boosterInfoPopupLifetime;
    }

    private static float _WorkerSpeed;
    public static float WorkerSpeed() {
      return _WorkerSpeed;
    }

    /// <summary>
    /// Returns 0 without calling the parser when the key is absent or has no value. Otherwise it
    /// returns what NIMathUtils.TryParse stores in value.
    /// </summary>
    private static int getInt(string path) {
      ni.utils.json.JSONNode node = json.getJSONNode(path);
      if (node == null || node.Value == null) {
        return 0;
      }
      int value = 0;
      NIMathUtils.TryParse(node.Value, out value);
      return value;
    }

    /// <summary>
    /// Same shape as getInt with a float target; a missing key gives 0f.
    /// </summary>
    private static float getFloat(string path) {
      ni.utils.json.JSONNode node = json.getJSONNode(path);
      if (node == null || node.Value == null) {
        return 0;
      }

      float value = 0;
      NIMathUtils.TryParse(node.Value, out value);
      return value;
    }

    /// <summary>
    /// Unlike the numeric readers, a present value that is not true or false in some letter case
    /// makes bool.Parse throw FormatException instead of falling back.
    /// </summary>
    private static bool getBool(string path) {
      ni.utils.json.JSONNode node = json.getJSONNode(path);
      if (node == null || node.Value == null) {
        return false;
      }

      return bool.Parse(node.Value.ToLower());
    }

    /// <summary>
    /// Returns null rather than an empty Str for a missing key, so callers of the string getters
    /// must handle null.
    /// </summary>
    private static ni.utils.str.Str getStr(string path) {
      ni.utils.json.JSONNode node = json.getJSONNode(path);
      if (node == null || node.Value == null) {
        return null;
      }

      // Wraps the raw node text unchanged, so any whitespace or case in the file carries through
      // to callers.
      return ni.utils.str.Str.create(node.Value);
    }

    /// <summary>
    /// The string overloads wrap the name with Str.create before the map lookup; the same applies
    /// to the other string overloads below.
    /// </summary>
    public static int GetInt(string key) {
      return GetInt(ni.utils.str.Str.create(key));
    }

    /// <summary>
    /// Only keys that LoadValues put into the int map are found here; for any other key the result
    /// is whatever Emotion.HashMap.get gives.
    /// </summary>
    public static int GetInt(ni.utils.str.Str key) {
      return _intHashMap.get(key);
    }

    public static float GetFloat(string key) {
      return GetFloat(ni.utils.str.Str.create(key));
    }

    /// <summary>
    /// Returns the float cached at load time. An int-typed key such as boostersCount is not in this
    /// map, so asking for it here does not reach the int value.
    /// </summary>
    public static float GetFloat(ni.utils.str.Str key) {
      return _floatHashMap.get(key);
    }

    public static bool GetBool(string key) {
      return GetBool(ni.utils.str.Str.create(key));
    }

    public static bool GetBool(ni.utils.str.Str key) {
      return _boolHashMap.get(key);
    }

    public static ni.utils.str.Str GetString(string key) {
      return GetString(ni.utils.str.Str.create(key));
    }

    public static ni.utils.str.Str GetString(ni.utils.str.Str key) {
      // Returns the Str cached by LoadValues, the same reference the typed string getter hands
      // out.
      return _strHashMap.get(key);
    }
  }
}
