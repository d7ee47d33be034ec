/*
 * Fades an Image during stage transitions: its alpha follows curve a over time seconds, scaled by
 * StageManager.stageSpeed, and the object then deactivates itself. Progress is held at the halfway
 * point until Facade reports the transition finished.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class StageTransitionAnim : MonoBehaviour
{
	public float time;
	public AnimationCurve a;
	private UnityEngine.Color color = UnityEngine.Color.black;
	private float timeCount = 0;
	private Image image;

	private void Start()
	{
		image = GetComponent<Image>();
	}

	private void Update()
	{
		if(!Facade.Instance.StageManagerEnabled())
		{
			timeCount = 0;
			gameObject.SetActive(false);
		}

		timeCount += Time.deltaTime * StageManager.stageSpeed;
		if (timeCount / time > 0.5f && !Facade.Instance.StageTransitionFinish)
		{

			timeCount = time * 0.5f;
		}

		if (timeCount / time < 1.0f)
		{
			color.a = a.Evaluate(timeCount / time);
        }
		else
        {
			timeCount = 0;
			gameObject.SetActive(false);
		}
		image.color = color;
	}
}
