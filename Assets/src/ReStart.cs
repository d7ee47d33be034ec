/*
 * Shows a crown sprite that Change switches between an enabled and a disabled look while also
 * setting canEat. Both sprites are static, loaded by the first instance to run Start and then
 * shared. Change needs Start to have run first, since sr is assigned there.
 */
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class ReStart : MonoBehaviour {
  SpriteRenderer sr;
  static Sprite defaultSpr;
  static Sprite disableSpr;
  public float StartTime;
  public float EndTime;
  public float r = 0.2f;
  float sqrR = 0.09f;
  public bool canEat = true;
  public int Direcation = -1;
  [HideInInspector]
  public StageController sc;
	void Start () {
    if (defaultSpr == null) {
      defaultSpr = Facade.Instance.GetSprite("spr_stageCrown");
    }
    if (disableSpr == null)
    {
      disableSpr = Facade.Instance.GetSprite("spr_stageCrownDisabled");
    }
    sr = GetComponent<SpriteRenderer>();

    sqrR = r * r;
  }
	
  public void Change(bool b) {
    canEat = b;
    sr.sprite = b ? defaultSpr : disableSpr;
  }
}
