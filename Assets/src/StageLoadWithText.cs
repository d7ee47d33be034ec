/*
 * Builds a playable level from tab-separated timepoint text. The text is parsed into time-ordered
 * point configs plus a list of stage segments. Each segment is then generated in turn as a snake
 * or line stage, stacked along y, and a StageManager is created from the resulting controllers.
 * Load creates a host object that runs the coroutine, and callers poll the returned LoadHandle.
 * Prefabs are cached in static fields that persist across loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageLoadWithText : MonoBehaviour {

	/// <summary>
	/// These prefabs are loaded lazily on first need and reused by later loads, except pfbPoint,
	/// which is reloaded on every load.
	/// </summary>
	private static GameObject pfbTransitionDoor;
	private static GameObject pfbCrown;
	private static GameObject pfbDiamond;
	private static GameObject pfbPoint;
	private static GameObject pfbReviveLinePoint;
	private static GameObject pfbReviveSnakePoint;

	/// <summary>
	/// Polled by the caller of Load. isDone becomes true both after a parse failure, which also
	/// sets error, and after a full build, which leaves error empty.
	/// </summary>
	public class LoadHandle
	{
		public bool isDone;

		public string error = "";
	}

	public enum LoadType
	{
		Line,
		Snake,
		Mix,
		// The PK panel's names: a plain stage plays as Line, a mix stage as Mix.
		normal = Line,
		normalVideo = Mix
	}

	public class StageParam
	{
		public enum StageType
		{
			Line,
			Snake
		}

		public StageType type;

		public float startTime;
	}

	public static LoadHandle Load(string assetName, string timepointString, LoadType loadType, AudioClip audioClip, int stageID, bool pkMode) {
		var activeScene = SceneManager.GetActiveScene();
		// Refuses to run in the Menu scene and returns null instead of a handle, so callers must
		// check for null.
		if (activeScene.name == "Menu") {
			Debug.LogError("不要在menu场景调用");
			return null;
		}

		var h = new LoadHandle();
		// The new GameObject exists only to host the coroutine. Nothing shown here destroys it.
		new GameObject("StageLoadWithText").AddComponent<StageLoadWithText>().StartLoad(assetName, timepointString, loadType, h, stageID, audioClip, pkMode);
		return h;
	}

	void StartLoad(string assetName, string timepointString, LoadType loadType, LoadHandle handle, int stageID, AudioClip clip, bool pkMode)
	{
		StartCoroutine(TaskLoad(assetName, timepointString, loadType, handle, stageID, clip, pkMode));
	}

	System.Collections.IEnumerator TaskLoad(string assetName, string timepointString, LoadType loadType, LoadHandle handle, int stageID, AudioClip clip, bool pkMode)
	{
		// These defaults apply unless the text contains a V2 line.
		var stageManagerOffsetTime = 1.5f;
		var offsetTime = 1.5f;
		var mergeDis = 1.5f;

		var stageParanList = new List<StageParam>();

		var timePointConfig = LoadTimePointConfig(assetName, timepointString, ref offsetTime, ref stageManagerOffsetTime, ref mergeDis, loadType, ref stageParanList);
		if (timePointConfig == null) {
			handle.isDone = true;
			handle.error = "时间点错误";
			yield break;
		}

		if (pfbTransitionDoor == null) pfbTransitionDoor = Resources.Load<GameObject>("pfb_TransitionDoor");
		if (pfbCrown == null) pfbCrown = Resources.Load<GameObject>("Crown");
		if (pfbDiamond == null) pfbDiamond = Resources.Load<GameObject>("Diamond");

        // Reloaded without a cache check because the variant depends on the current stage's
        // chinesestyle flag.
        if(Facade.Instance.NowStage().chinesestyle)
            pfbPoint = Resources.Load<GameObject>("pfb_LineStage_Point 1.6_shuimo");
        else
            pfbPoint = Resources.Load<GameObject>("pfb_LineStage_Point 1.6");

		if (pfbReviveSnakePoint == null) pfbReviveSnakePoint = Resources.Load<GameObject>("pfb_ReviveSnakePoint");
		if (pfbReviveLinePoint == null) pfbReviveLinePoint = Resources.Load<GameObject>("pfb_ReviveLinePoint");

		// Vertical start position for the next stage. Each stage begins 100 past where the
		// previous one ended.
		var sy = -200f;

		var controllers = new List<StageController>();

		for (var i = 0; i != stageParanList.Count; i++) {

			var isFirstStage = false;
			var isLastStage = false;

			float timeEnd;
			float timeStart = stageParanList[i].startTime;


			if (i == 0) {
				isFirstStage = true;
			}
			// The last segment ends 1.5 s after the final timepoint, and every other segment ends
			// where the next one starts. Example: segments starting at 0 and 12 with a last point
			// at 30 give spans 0–12 and 12–31.5.
			if (i+1 == stageParanList.Count) {
				isLastStage = true;
				timeEnd = timePointConfig[timePointConfig.Count - 1].time + 1.5f;
			} else {
				timeEnd = stageParanList[i + 1].startTime;
			}

			StageController stageController = null;

			if (stageParanList[i].type == StageParam.StageType.Snake) {
				var data = new SnakeStageCreater.Data();
				// In PK mode, crown, diamond and revive prefabs are passed as null so those items
				// are omitted. The snake call takes crown before diamond, while the line call
				// takes diamond before crown.
				SnakeStageCreater.GenerateAsyn(data, timeStart, timeEnd, timePointConfig, sy, isFirstStage, isLastStage, 
					pfbTransitionDoor, pkMode ? null : pfbCrown, pkMode ? null :  pfbDiamond, pkMode ? null :  pfbReviveSnakePoint);
				// Snake generation is asynchronous, so endPosition and ssc may only be read after
				// finish is set.
				yield return new WaitUntil(() => data.finish);
				sy = data.endPosition.y + 100;
				stageController = data.ssc;
			} else if (stageParanList[i].type == StageParam.StageType.Line) {
				// Generate writes the stage's end position back into sy through the ref argument.
				stageController = LineStageGenerate.Generate(timeStart, timeEnd, timePointConfig, sy, isLastStage, mergeDis, pfbPoint, 
					pfbTransitionDoor, pkMode ? null : pfbDiamond, pkMode ? null : pfbCrown, ref sy, pkMode ? null : pfbReviveLinePoint);
				sy += 100;
			}

			controllers.Add(stageController);

			// Every stage gets a reference to the same shared timepoint list.
			var r = stageController.gameObject.AddComponent<LineRecord>();
			r.timePointConfigList = timePointConfig;
		}
		var sm = new GameObject("StageManager").AddComponent<StageManager>();
		Facade.Instance.SetStageManager(sm);

		sm.controllers = controllers.ToArray();
		sm.offsetTime = stageManagerOffsetTime;
		sm.InitStageManager(stageID);
		sm.Initialize(Facade.Instance.GetPlayerSelectedSkinPfb(), clip);

		var sTopScore = Facade.Instance.playerData.GetTopScore(stageID.ToString());
		var sEndlessScore = Facade.Instance.playerData.GetEndlessScore(stageID.ToString());

		// The score shown as best is the larger of the normal and endless records.
		sm.topScore = sTopScore > sEndlessScore ? sTopScore : sEndlessScore;
		sm.ChangeStageColorCallByInit();
		sm.GetComponent<AudioSource>().volume = Facade.Instance.playerData.Sound;

		// inited and isDone are set only after every setup step, so pollers never see a
		// half-configured manager.
		sm.inited = true;
		handle.isDone = true;
	}

	public static List<LineRecord.TimePointConfig> LoadTimePointConfig(string assetName, string timepointString, ref float offsetTime, 
		ref float stageManagerOffsetTime, ref float mergeDis, LoadType loadType, ref List<StageParam> stageParanList)
	{
		var linesTxt = timepointString.Split('\n');
		var resultList = new List<LineRecord.TimePointConfig>();

		for (var i = 0; i != linesTxt.Length; i++) {
			var lineText = linesTxt[i];
			// Blank lines and lines starting with '#' are skipped. A trailing '\r' becomes an
			// empty token that matches no command.
			if (lineText.TrimEnd('\r') == "" || lineText[0] == '#') continue;
			var tsv = lineText.Split('\t', '\r', '\n');

			// A V2 line overrides the three settings. The new offset affects only timepoints read
			// after it.
			if (tsv[0] == "V2") {
				offsetTime = Facade.StringToFloat (tsv [1]);
				stageManagerOffsetTime = Facade.StringToFloat (tsv [2]);
				mergeDis = Facade.StringToFloat (tsv [3]);
				continue;
			}

			var config = new LineRecord.TimePointConfig();
			// Example: raw "2.0" with the default offset 1.5 gives 3.5.
			config.time	= Facade.StringToFloat(tsv[0]) + offsetTime;
			config.revive = false;
			config.crown = false;
			config.input = false;

			// Times must be non-decreasing. Equal times pass, but any decrease aborts the whole
			// parse with null.
			if (resultList.Count != 0 && config.time < resultList[resultList.Count - 1].time) {
				Debug.LogError("时间错误 time : " + config.time + "   -> stageid:" + assetName + "  o:" + tsv[0] + "   offsetTime:" + offsetTime + "   tetx: " + timepointString);
				return null;
			}

			for (var j = 1; j != tsv.Length; j++) {
				var cmd = tsv[j];

				switch (cmd) {
				case "Revive":
					config.revive = true;
					break;
				case "Crown":
					config.crown = true;
					break;
				case "Input":
					config.input = true;
					break;
				case "Change":
					// Change, Snake and Line tokens take effect only for Mix loads.
					if (loadType != LoadType.Mix) break;
					config.change = true;
					break;
				case "Diamond":
					config.diamond = true;
					break;
				case "Snake":
					if (loadType != LoadType.Mix) break;
					// The first segment always starts at 0, whatever its point's time. Later
					// segments start at their point's time.
					var o = stageParanList.Count == 0 ? 0 : config.time;
					stageParanList.Add(new StageParam {startTime = o, type = StageParam.StageType.Snake});
					break;
				case "Line":
					if (loadType != LoadType.Mix) break;
					var p = stageParanList.Count == 0 ? 0 : config.time;
					stageParanList.Add(new StageParam {startTime = p, type = StageParam.StageType.Line});
					break;
				}
			}

			resultList.Add(config);
		}


		// With no timepoints, null is returned, which TaskLoad reports as an error.
		if (resultList.Count == 0) {
			return null;
		}

		//add finalstage
		if (loadType == LoadType.Snake) {
			// Line and Snake loads get a single segment covering the whole track.
			stageParanList.Add(new StageParam {startTime = 0, type = StageParam.StageType.Snake});
		} else if (loadType == LoadType.Line) {
			stageParanList.Add(new StageParam {startTime = 0, type = StageParam.StageType.Line});
		}


		return resultList;
	}
}
