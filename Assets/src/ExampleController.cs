/*
 * Builds a playable level from an imported clip. CreatePoint is a coroutine that rejects short
 * clips and allocates a new DIY id. It then waits for RhythmTool to analyse the song and scans
 * every frame's onsets in the low and all bands to choose tap and diamond points. Revive points
 * are inserted into gaps, and the list is written as tab-separated text. The fileName is passed to
 * finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class ExampleController : MonoBehaviour {
  public RhythmTool rhythmTool;
  public  int             frameSpacing = 1470;
  BeatTracker             mBeatTraker;
  public  float           _frameLength;
  public string txtpath = "";

  public static ExampleController Instance;
  public void StopGenerate()
  {
    if (rhythmTool.queueRoutine != null)
      StopCoroutine(rhythmTool.queueRoutine);
  }
  public IEnumerator CreatePoint(AudioClip clip,string name,Action<string> finish)
  {
    // The clip must span at least 120 analysis frames, otherwise an import error is raised after
    // one yielded frame.
    if (clip.samples < RhythmTool.frameSpacing*120)
    {
      yield return 0;
      Facade.Instance.ImportMusicError();
      yield break;
    }
    mBeatTraker = new BeatTracker();
    // Frame length in seconds is frameSpacing / frequency. For example, 1470 / 44100 gives about
    // 0.033 s.
    _frameLength = 1.0f / ((float)clip.frequency / (float)frameSpacing);
    mBeatTraker.Init(_frameLength);
    DateTime start =  DateTime.Now;
    //将点位生成在Application.persistentDataPath + "/_assets/DIYClip"下
    txtpath = Application.persistentDataPath +  "/_assets/DIYClip";
    // Each import takes the next lower DIYID, and that id starts the file name.
    Facade.Instance.playerData.DIYID--;
    int id = Facade.Instance.playerData.DIYID;
    Facade.Instance.DIYStageID = id;
    //保存的文件名
    string fileName =
      id + "_" + ((int) (clip.length / 20)) + "_" + name + ".txt";
      start = System.DateTime.Now;
    if (File.Exists(txtpath + "/" + fileName)) //判断该文件是否存在
    {
      Facade.Instance.LoadDIYStagePanelEnable(false);
    }
    start = DateTime.Now;
    rhythmTool.NewSong(clip);
    while (!rhythmTool.songLoaded)
    {
        yield return null;
    }
    AnalysisData low = rhythmTool.low;
    AnalysisData mid = rhythmTool.all;
    print(string.Format( "NewSong Start {0}ms" ,(System.DateTime.Now - start).TotalMilliseconds));
    
    ReadOnlyDictionary<int, Beat> beats = rhythmTool.beats;
    StringBuilder content = new StringBuilder(128);
    start = System.DateTime.Now;
    int j = 1;
    int diaid = 1;
    float lasttiem = 0;
    List<LineRecord.TimePointConfig> points = new List<LineRecord.TimePointConfig>();
    for (int i = 0; i < rhythmTool.totalFrames; i++) {
      j = i;
      // The frame's sample offset as a fraction of the clip, scaled to seconds.
      float time = ((float)(RhythmTool.frameSpacing * i) / (float)clip.samples) * clip.length;
      Onset lowMag = low.GetOnset(j);
      Onset midMag = mid.GetOnset(j);
      // The mid band places a point when its onset is above 5, it lies more than 1 s from either
      // end, and it comes over 0.175 s after the last point. lasttiem is shared with the low band,
      // so a frame that just added a mid point cannot add a low one.
      if (midMag > 5 &&  time > 1 && time < (clip.length - 1) && time - lasttiem > 0.175f) {
        if (midMag.rank >= 5 || midMag.rank >= 4 && midMag > 25) {
          // A diamond needs time past 20*diaid and within 5 s after a multiple of it. With diaid
          // 1, a point at 21.0 gives 21 % 20 = 1, which becomes a diamond; the next one then needs
          // a time such as 41.
          if (time % (20*diaid) <= 5f && time > (20*diaid)) {
            points.Add(new LineRecord.TimePointConfig(){input = true,diamond = true,time = time});
            diaid++;
          }
          else
          {
            points.Add(new LineRecord.TimePointConfig(){input = true,time = time});
          }
          lasttiem = time;
        }
        
      }
      // The low band uses a stricter 0.2 s gap and a magnitude threshold of 20 for rank 4.
      if (lowMag > 5 && time > 1 && time < (clip.length - 1) && time - lasttiem > 0.2f) {
        if (lowMag.rank >= 5 || (lowMag.rank >= 4 && lowMag > 20)) {
          if (time % (20*diaid) <= 5f && time > (20*diaid)) {
            points.Add(new LineRecord.TimePointConfig(){input = true,diamond = true,time = time});
            diaid++;
          }
          else
          {
            points.Add(new LineRecord.TimePointConfig(){input = true,time = time});
          }
          lasttiem = time;
        }
      }
    }

    // Revives are added only when there are more than 20 points. From the first point at or after
    // the threshold whose gap to the next point exceeds 0.4 s, a revive is inserted at the gap's
    // midpoint. The threshold then moves 20 s later. Points at 20.3 and 21.0 give a revive at
    // 20.65 and a next threshold of 40.65. i++ skips the inserted revive.
    if (points.Count > 20)
    {
      float clipTime = clip.length;
      float revivePoint = 20f;
      for (int i = 0; i < points.Count - 2 && clipTime > revivePoint; i++) {
        if (points[i].time >= revivePoint && i + 1 <= points.Count - 2 && points[i + 1].time - points[i].time >
          0.4f) {
          Debug.Log("Create RevivePoint:" + points[i].time);
          var tem = new LineRecord.TimePointConfig() {revive = true,
            time = points[i].time + (points[i+1].time - points[i].time)/2f};
          points.Insert(i + 1 , tem);
          revivePoint = tem.time + 20f;
          i++;
        }
      }
    }

    
    foreach (var point in points)
    {
      // Each line is the time followed by a tab-separated flag for each set property, for example
      // a time then "\tRevive".
      content.Append(Facade.FloatToString(point.time));
      if (point.input)
      {
        content.Append("\tInput");
      }
      if (point.diamond)
      {
        content.Append("\tDiamond");
      }
      if (point.revive)
      {
        content.Append("\tRevive");
      }
      content.Append("\n");
    }

    
    
    // Content under 10 characters is treated as a failed analysis.
    if (content.Length < 10)
    {
      Facade.Instance.ImportMusicError();
      yield break;
    }
    //导入 音乐生成点位成功，存储
    if(!Directory.Exists(txtpath))  //判断文件夹是否存在
    {
      Directory.CreateDirectory(txtpath);//创建文件夹
    }
    start = System.DateTime.Now;
    string path = txtpath + "/" + id + "_" + ((int) (clip.length / 20)) + "_" + name +".txt";//文件路径
    // An existing file is left as it is, but finish still receives fileName.
    if (!File.Exists(path))
    {
      FileStream fs = new FileStream(path,FileMode.Create,FileAccess.Write);
      StreamWriter sw = new StreamWriter(fs,Encoding.UTF8);
      sw.Write(content);
      sw.Close();
      fs.Close();
    }
    if (finish != null)
    {
      finish(fileName);
    }
    Facade.Instance.LoadDIYStagePanelEnable(false);
  }
  
  /// <summary>
  /// The last instance to wake becomes Instance, and DontDestroyOnLoad keeps it alive across scene
  /// loads.
  /// </summary>
  private void Awake() {
    
    Instance = this;
    DontDestroyOnLoad(this);
  }
}
