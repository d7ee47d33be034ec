// Stand-in for the RhythmTool asset (global RhythmTool, AnalysisData, Onset, Beat, BeatTracker and its global
// ReadOnlyDictionary). NewSong analyses the clip's samples in a coroutine: the song is cut into frames of
// frameSpacing samples; each frame's spectrum (a 2048-sample Hann-windowed FFT, scaled by 1/sqrt(2048)) is
// summed per band (low: bins 0-30, mid: 30-350, all: 0-350). An onset is a peak of a band's rise in magnitude
// above the local mean rise, ranked 1..5 by how wide a stretch it is the strongest in; beats are laid at the
// most common onset interval (60-180 bpm), and changes where the mean loudness before and after a frame differ
// most. Then songLoaded turns true and the object gets OnReadyToPlay. currentFrame follows the AudioSource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using UnityEngine;

public struct Onset
{
    public int index;
    public float strength;
    public int rank;
    public static implicit operator float(Onset onset) { return onset.strength; }
}

public struct Beat
{
    public int index;
    /// <summary>Frames from this beat to the next.</summary>
    public float length;
    public float bpm;
}

/// <summary>A read-only view of a dictionary (RhythmTool's own, in the global namespace).</summary>
public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
{
    public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
}

/// <summary>One band of the analysis: its magnitude per frame and its onsets.</summary>
public class AnalysisData
{
    internal readonly int start, end;
    internal readonly List<float> mMagnitude = new List<float>();
    internal readonly Dictionary<int, Onset> mOnsets = new Dictionary<int, Onset>();

    internal AnalysisData(int start, int end) { this.start = start; this.end = end; }

    public ReadOnlyCollection<float> magnitude { get { return mMagnitude.AsReadOnly(); } }

    /// <summary>The onset at that frame; strength 0 and rank 0 where there is none.</summary>
    public Onset GetOnset(int index)
    {
        Onset o;
        return mOnsets.TryGetValue(index, out o) ? o : new Onset { index = index };
    }

    internal void FindOnsets()
    {
        mOnsets.Clear();
        int n = mMagnitude.Count;
        var rise = new float[n];
        for (int i = 1; i < n; i++) rise[i] = Math.Max(0, mMagnitude[i] - mMagnitude[i - 1]);
        var strength = new float[n];
        for (int i = 1; i < n - 1; i++)
        {
            if (rise[i] <= rise[i - 1] || rise[i] < rise[i + 1]) continue;
            float sum = 0;
            int lo = Math.Max(0, i - 10), hi = Math.Min(n - 1, i + 10);
            for (int j = lo; j <= hi; j++) sum += rise[j];
            strength[i] = Math.Max(0, rise[i] - sum / (hi - lo + 1));
        }
        for (int i = 0; i < n; i++)
        {
            if (strength[i] <= 0) continue;
            int rank = 1;
            foreach (int r in new[] { 2, 4, 8, 16 })
            {
                bool strongest = true;
                for (int j = Math.Max(0, i - r); j <= Math.Min(n - 1, i + r) && strongest; j++) strongest = strength[j] <= strength[i];
                if (strongest) rank++;
            }
            mOnsets[i] = new Onset { index = i, strength = strength[i], rank = rank };
        }
    }
}

/// <summary>Finds the beat from the intervals between onsets and lays the beats along the song.</summary>
public class BeatTracker
{
    private float frameLength;

    /// <summary>frameLength: the length of one frame in seconds.</summary>
    public void Init(float frameLength) { this.frameLength = frameLength; }

    internal Dictionary<int, Beat> Track(AnalysisData data, int totalFrames)
    {
        var beats = new Dictionary<int, Beat>();
        int minLag = Math.Max(1, (int)(60f / 180f / frameLength)), maxLag = (int)Math.Ceiling(60f / 60f / frameLength);
        var votes = new float[maxLag + 2];
        var onsets = new List<Onset>(data.mOnsets.Values);
        onsets.Sort((a, b) => a.index.CompareTo(b.index));
        for (int i = 0; i < onsets.Count; i++)
            for (int j = i + 1; j < onsets.Count && onsets[j].index - onsets[i].index <= maxLag; j++)
                if (onsets[j].index - onsets[i].index >= minLag) votes[onsets[j].index - onsets[i].index] += onsets[i].strength * onsets[j].strength;
        int lag = 0;
        for (int l = minLag; l <= maxLag; l++) if (votes[l] > 0 && (lag == 0 || votes[l] > votes[lag])) lag = l;
        if (lag == 0) return beats;
        // The fraction of a frame from the neighbours' votes (a parabola through the three).
        float a = votes[lag - 1], b = votes[lag], c = votes[lag + 1], d = a - 2 * b + c;
        float length = lag + (d < 0 ? 0.5f * (a - c) / d : 0);
        float bestPhase = 0, best = -1;
        for (int phase = 0; phase < lag; phase++)
        {
            float sum = 0;
            for (float f = phase; f < totalFrames; f += length) sum += data.GetOnset((int)Math.Round(f)).strength;
            if (sum > best) { best = sum; bestPhase = phase; }
        }
        for (float f = bestPhase; f < totalFrames; f += length)
        {
            int index = (int)Math.Round(f);
            beats[index] = new Beat { index = index, length = length, bpm = 60f / (length * frameLength) };
        }
        return beats;
    }
}

[RequireComponent(typeof(AudioSource))]
public class RhythmTool : MonoBehaviour
{
    public static readonly int frameSpacing = 1470;
    private const int fftWindowSize = 2048, changeWindow = 60;

    private readonly AnalysisData mAll = new AnalysisData(0, 350), mLow = new AnalysisData(0, 30), mMid = new AnalysisData(30, 350);
    private readonly Dictionary<int, Beat> mBeats = new Dictionary<int, Beat>();
    private readonly Dictionary<int, float> mChanges = new Dictionary<int, float>();
    private AudioClip mClip;

    public AnalysisData all { get { return mAll; } }
    public AnalysisData low { get { return mLow; } }
    public AnalysisData mid { get { return mMid; } }
    public ReadOnlyDictionary<int, Beat> beats { get { return new ReadOnlyDictionary<int, Beat>(mBeats); } }
    public bool songLoaded { get; private set; }
    /// <summary>Frames in the song; the analysis holds two more (silent) so that a frame's next one can be read.</summary>
    public int totalFrames { get; private set; }
    public Coroutine queueRoutine { get; private set; }

    private float PlayedFrames
    {
        get
        {
            var source = GetComponent<AudioSource>();
            return source == null || mClip == null ? 0 : source.time * mClip.frequency / frameSpacing;
        }
    }

    public int currentFrame { get { return (int)PlayedFrames; } }
    /// <summary>How far playback is between currentFrame and the next frame (0..1).</summary>
    public float interpolation { get { return PlayedFrames - currentFrame; } }

    public void NewSong(AudioClip clip)
    {
        if (queueRoutine != null) StopCoroutine(queueRoutine);
        mClip = clip;
        songLoaded = false;
        queueRoutine = StartCoroutine(Analyse(clip));
    }

    public void Play()
    {
        var source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
        source.clip = mClip;
        source.Play();
    }

    /// <summary>1 when a beat falls on that frame, otherwise 0.</summary>
    public int IsBeat(int index) { return mBeats.ContainsKey(index) ? 1 : 0; }

    public bool IsChange(int index) { return mChanges.ContainsKey(index); }

    /// <summary>The change at or after that frame: the relative rise (+) or fall (-) of loudness; 0 when none is left.</summary>
    public float NextChange(int index)
    {
        for (int i = Math.Max(0, index); i < mAll.mMagnitude.Count; i++) if (mChanges.ContainsKey(i)) return mChanges[i];
        return 0;
    }

    /// <summary>Draws the next 100 frames: magnitude (green), onsets (red) and beats (white).</summary>
    public void DrawDebugLines()
    {
        if (!songLoaded) return;
        for (int i = 0; i < 100; i++)
        {
            int f = Mathf.Min(currentFrame + i, totalFrames);
            Debug.DrawLine(new Vector3(i, mAll.mMagnitude[f], 0), new Vector3(i + 1, mAll.mMagnitude[f + 1], 0), Color.green);
            float onset = mAll.GetOnset(f);
            if (onset > 0) Debug.DrawLine(new Vector3(i, 0, 0), new Vector3(i, onset, 0), Color.red);
            if (IsBeat(f) == 1) Debug.DrawLine(new Vector3(i, 0, 0), new Vector3(i, 10, 0), Color.white);
        }
    }

    private IEnumerator Analyse(AudioClip clip)
    {
        int channels = Math.Max(1, clip.channels), samples = clip.samples;
        var data = new float[samples * channels];
        clip.GetData(data, 0);
        var mono = new float[samples];
        for (int i = 0; i < samples; i++)
        {
            float sum = 0;
            for (int c = 0; c < channels; c++) sum += data[i * channels + c];
            mono[i] = sum / channels;
        }
        totalFrames = samples / frameSpacing;
        var bands = new[] { mAll, mLow, mMid };
        foreach (var band in bands) band.mMagnitude.Clear();
        var re = new float[fftWindowSize];
        var im = new float[fftWindowSize];
        float scale = 1f / (float)Math.Sqrt(fftWindowSize);
        for (int frame = 0; frame < totalFrames + 2; frame++)
        {
            for (int i = 0; i < fftWindowSize; i++)
            {
                int s = frame * frameSpacing + i;
                float hann = 0.5f - 0.5f * (float)Math.Cos(2 * Math.PI * i / (fftWindowSize - 1));
                re[i] = s < samples ? mono[s] * hann : 0;
                im[i] = 0;
            }
            Fft(re, im);
            foreach (var band in bands)
            {
                float sum = 0;
                for (int k = band.start; k < band.end; k++) sum += (float)Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * scale;
                band.mMagnitude.Add(sum);
            }
            if (frame % 1000 == 999) yield return null;
        }
        foreach (var band in bands) band.FindOnsets();

        var tracker = new BeatTracker();
        tracker.Init((float)frameSpacing / clip.frequency);
        mBeats.Clear();
        foreach (var kv in tracker.Track(mAll, totalFrames)) mBeats[kv.Key] = kv.Value;
        FindChanges();

        songLoaded = true;
        queueRoutine = null;
        // As Unity's SendMessage: every script on this object that has OnReadyToPlay gets it.
        foreach (var script in GetComponents<MonoBehaviour>())
        {
            var m = script.GetType().GetMethod("OnReadyToPlay", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(script, null);
        }
    }

    /// <summary>A change is where the mean magnitude of the next 2 s differs from that of the last 2 s by over
    /// 30%, and by more than at any frame within 2 s.</summary>
    private void FindChanges()
    {
        mChanges.Clear();
        var m = mAll.mMagnitude;
        var sum = new float[m.Count + 1];
        for (int i = 0; i < m.Count; i++) sum[i + 1] = sum[i] + m[i];
        var change = new float[m.Count];
        for (int i = changeWindow; i + changeWindow <= totalFrames; i++)
        {
            float before = (sum[i] - sum[i - changeWindow]) / changeWindow, after = (sum[i + changeWindow] - sum[i]) / changeWindow;
            float top = Math.Max(before, after);
            change[i] = top > 0 ? (after - before) / top : 0;
        }
        for (int i = 0; i < change.Length; i++)
        {
            if (Math.Abs(change[i]) <= 0.3f) continue;
            bool peak = true;
            for (int j = Math.Max(0, i - changeWindow); j < Math.Min(change.Length, i + changeWindow) && peak; j++)
                peak = Math.Abs(change[j]) < Math.Abs(change[i]) || (Math.Abs(change[j]) == Math.Abs(change[i]) && j >= i);
            if (peak) mChanges[i] = change[i];
        }
    }

    /// <summary>In-place radix-2 FFT.</summary>
    private static void Fft(float[] re, float[] im)
    {
        int n = re.Length;
        for (int i = 1, j = 0; i < n; i++)
        {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1) j ^= bit;
            j ^= bit;
            if (i < j) { float t = re[i]; re[i] = re[j]; re[j] = t; t = im[i]; im[i] = im[j]; im[j] = t; }
        }
        for (int len = 2; len <= n; len <<= 1)
        {
            double angle = -2 * Math.PI / len;
            float wr = (float)Math.Cos(angle), wi = (float)Math.Sin(angle);
            for (int i = 0; i < n; i += len)
            {
                float cr = 1, ci = 0;
                for (int k = 0; k < len / 2; k++)
                {
                    int a = i + k, b = a + len / 2;
                    float xr = re[b] * cr - im[b] * ci, xi = re[b] * ci + im[b] * cr;
                    re[b] = re[a] - xr; im[b] = im[a] - xi;
                    re[a] += xr; im[a] += xi;
                    float t = cr * wr - ci * wi; ci = cr * wi + ci * wr; cr = t;
                }
            }
        }
    }
}
