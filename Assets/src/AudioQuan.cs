/*
 * Audio spectrum bands for visualisers (ParamCube). Each frame while its AudioSource plays, it
 * takes the 1024 samples of the clip at the play position (channels mixed to mono, Hann window),
 * turns them into a 512-bin magnitude spectrum (FFT) and sums the bins into 8 bands of doubling
 * width (2, 4, .. 256 bins, the last 2 bins joining the top band). _audioBand holds each band over
 * the highest value that band has reached (0 to 1); _bandBuffer follows a band up at once and
 * falls back by one full scale a second.
 */
using UnityEngine;

public class AudioQuan : MonoBehaviour
{
    public static float[] _audioBand = new float[8];
    public static float[] _bandBuffer = new float[8];

    public AudioSource audioSource;

    private const int SampleCount = 1024;
    private readonly float[] m_Re = new float[SampleCount];
    private readonly float[] m_Im = new float[SampleCount];
    private readonly float[] m_BandHighest = new float[8];

    void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        if (audioSource == null || audioSource.clip == null || !audioSource.isPlaying)
        {
            return;
        }
        ReadSamples(audioSource.clip, (int)(audioSource.time * audioSource.clip.frequency));
        Fft(m_Re, m_Im);
        int bin = 0;
        for (int band = 0; band < 8; band++)
        {
            int count = 2 << band;
            if (band == 7)
            {
                count += 2;
            }
            float sum = 0f;
            for (int i = 0; i < count; i++, bin++)
            {
                sum += Mathf.Sqrt(m_Re[bin] * m_Re[bin] + m_Im[bin] * m_Im[bin]) * 2f / SampleCount;
            }
            m_BandHighest[band] = Mathf.Max(m_BandHighest[band], sum);
            float level = m_BandHighest[band] > 0f ? sum / m_BandHighest[band] : 0f;
            _audioBand[band] = level;
            _bandBuffer[band] = Mathf.Max(level, _bandBuffer[band] - Time.deltaTime);
        }
    }

    private void ReadSamples(AudioClip clip, int offset)
    {
        int channels = clip.channels;
        float[] data = new float[SampleCount * channels];
        clip.GetData(data, offset);
        for (int i = 0; i < SampleCount; i++)
        {
            float s = 0f;
            for (int c = 0; c < channels; c++)
            {
                s += data[i * channels + c];
            }
            float window = 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * i / (SampleCount - 1));
            m_Re[i] = s / channels * window;
            m_Im[i] = 0f;
        }
    }

    /// <summary>
    /// In-place radix-2 FFT; the length must be a power of two.
    /// </summary>
    private static void Fft(float[] re, float[] im)
    {
        int n = re.Length;
        for (int i = 1, j = 0; i < n; i++)
        {
            int bit = n >> 1;
            for (; (j & bit) != 0; bit >>= 1)
            {
                j ^= bit;
            }
            j ^= bit;
            if (i < j)
            {
                float t = re[i]; re[i] = re[j]; re[j] = t;
                t = im[i]; im[i] = im[j]; im[j] = t;
            }
        }
        for (int len = 2; len <= n; len <<= 1)
        {
            float angle = -2f * Mathf.PI / len;
            for (int i = 0; i < n; i += len)
            {
                for (int k = 0; k < len / 2; k++)
                {
                    float wr = Mathf.Cos(angle * k), wi = Mathf.Sin(angle * k);
                    int a = i + k, b = i + k + len / 2;
                    float xr = re[b] * wr - im[b] * wi, xi = re[b] * wi + im[b] * wr;
                    re[b] = re[a] - xr; im[b] = im[a] - xi;
                    re[a] += xr; im[a] += xi;
                }
            }
        }
    }
}
