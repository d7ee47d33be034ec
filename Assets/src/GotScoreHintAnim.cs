/*
 * Pooled floating score text. PlayAnim restarts the timer and sets the starting scale and color.
 * Update then drives the scale from scaleCurve times scale and the color from the gradient over
 * normalized time. After time seconds, the hint returns itself to pool.
 */
using UnityEngine;

public class GotScoreHintAnim : MonoBehaviour
{
	public float scale = 1;
	public AnimationCurve scaleCurve;
	public Gradient color;
	public TextMesh textMesh;
	public Transform target;
	public float time;

	float timeCount;
	public bool playing;

	public PureObjectPool<GotScoreHintAnim> pool;

	void Awake()
	{
		// Parked at a far-off z until used; menu loads hide it, and stage loads show it again at
		// another parked position.
		transform.position = new Vector3(0, 0, -1111111f);
		if (Facade.Instance != null)
		{
			Facade.Instance.onMenuSceneLoaded.AddListener(() => { gameObject.SetActive(false); });

			Facade.Instance.onStageSceneLoaded.AddListener(() =>
			{
				gameObject.SetActive(true);
				transform.position = new Vector3(0, 0, -12345f);
			});
		}
	}


	public void PlayAnim(Vector3 position, Quaternion rotation)
	{
		playing = true;
		timeCount = 0;
		float l = timeCount / time;
		float curveInlaid = scaleCurve.Evaluate(l) * scale;
		target.localScale = new Vector3(curveInlaid, curveInlaid, 1);
		textMesh.color = color.Evaluate(l);

		transform.rotation = rotation;
		// In Japanese the hint shifts 0.3 units along its own right axis, and to the opposite side
		// when the z rotation exceeds 100 degrees.
		if (SimpleLocalization.Instance.Language == SystemLanguage.Japanese)
		{
			if (rotation.eulerAngles.z > 100)
				transform.position = -transform.right * 0.3f + position;
			else
				transform.position = transform.right * 0.3f + position;
		}
		else
			transform.position = position;
	}

	public void PlayAnim(Vector3 position, Quaternion rotation, string showText)
	{
		if (string.Compare(showText, textMesh.text) != 0)
		{
			textMesh.text = showText;
		}
		PlayAnim(position, rotation);
	}

	void Update()
	{
		if (playing)
		{
			timeCount += Time.deltaTime;
			// With time 0.5, timeCount 0.25 gives l 0.5 for the curve and gradient. Past 0.5 the
			// hint parks and is recycled, so pool must be assigned before the first play ends.
			if (timeCount > time)
			{
				timeCount -= time;
				playing = false;
				transform.position = new Vector3(0, 0, -100);
				pool.Recycle(this);
				return;
			}
			float l = timeCount / time;
			float curveInlaid = scaleCurve.Evaluate(l) * scale;
			target.localScale = new Vector3(curveInlaid, curveInlaid, 1);
			textMesh.color = color.Evaluate(l);
		}
	}
}
