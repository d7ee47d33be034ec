/*
 * Builds and holds the game's object pools for score, hit-line, touch, pickup and stage-boom
 * effects, plus pooled audio sources, each exposed through a getter that only this component can
 * set. The audio pool is made in Awake. Every other pool is made by a coroutine started in Start
 * that first waits one frame, so those pools stay null until the frame after Start, and code that
 * spawns effects earlier must allow for that. Each PureObjectPool gets a factory that instantiates
 * its prefab under this transform. The three MonoObjectPools are recycled rather than rebuilt when
 * they already exist.
 */
using UnityEngine;
using System.Collections;

public class PoolManager : MonoBehaviour {
  public MonoObjectPool<GotScoreHit> gotScoreHitPool {
    get;
    private set;
  }

  public MonoObjectPool<LineStageBoomEffect> lineStageBoomPool {
    get;
    private set;
  }

  public MonoObjectPool<AudioSourcePoolAble> audioSourcePool {
    get;
    private set;
  }

  public PureObjectPool<SnakeTouchAnim> snakeTouchAnimPool {
    get;
    private set;
  }

  public PureObjectPool<SnakeTouchAnim> snakeTouchAnimEndlessPool {
    get;
    private set;
  }

  public PureObjectPool<NewPerfectHint> perfectHintAnimPool {
    get;
    private set;
  }

  public PureObjectPool<NewHitLineEffect> hitLinePrefectEffectPool {
    get;
    private set;
  }

  public PureObjectPool<HitLineEffect> hitLinePrefectEffectEndlessPool {
    get;
    private set;
  }

  public PureObjectPool<HitLineEffect> hitLineEffectPool {
    get;
    private set;
  }

  public PureObjectPool<HitLineEffect> hitLineEffectPool_shuimo {
    get;
    private set;
  }

  public PureObjectPool<CrownAndDiamondEatEffect> hitCrownDiamondEatPool {
    get;
    private set;
  }

  /// <summary>
  /// If the audio pool already exists because Awake ran before on this instance, all its sources
  /// are recycled and no second pool is made. Otherwise one pool is built from the loaded prefab,
  /// with this transform and 1 passed to its constructor.
  /// </summary>
  public void Awake () {
    if (audioSourcePool != null) {
      audioSourcePool.RecycleAll();
      return;
    }
    audioSourcePool = new MonoObjectPool<AudioSourcePoolAble>(
      Facade.Instance.ResourcesLoad<GameObject>("pfb_AudioSourcePoolAble"),
      transform, 1);
  }

  void Start () {
    StartCoroutine(TaskInit());
  }

  /// <summary>
  /// Yields one frame before loading anything, so the pools below are assigned during the frame
  /// after Start and not at once.
  /// </summary>
  IEnumerator TaskInit () {
    yield return null;
    // When the pool is already present it is recycled so its live instances are reclaimed;
    // otherwise it is built with 5 passed to the constructor.
    if (gotScoreHitPool != null) {
      gotScoreHitPool.RecycleAll();
    } else {
      gotScoreHitPool = new MonoObjectPool<GotScoreHit>(
        Facade.Instance.ResourcesLoad<GameObject>("pfb_GotScoreHit"),
        transform, 5);
    }

    NewPerfectHint gotScoreHintAnimPfb = Facade.Instance.ResourcesLoad<NewPerfectHint>("pfb_NewPerfectHint");
    // Factory pattern used by every PureObjectPool here: the lambda captures the prefab loaded
    // once above, creates each new instance under this transform, and sets its pool field to the
    // owning pool before returning it.
    perfectHintAnimPool = new PureObjectPool<NewPerfectHint>((pool) => {
      NewPerfectHint anim = GameObject.Instantiate<NewPerfectHint>(gotScoreHintAnimPfb, transform);
      anim.pool = pool;
      return anim;
    });
    // Spawn2Cache is called up front with 3 here, and with 5 for the perfect hit-line pool below.
    perfectHintAnimPool.Spawn2Cache(3);

    NewHitLineEffect hitlinePerfectEffectPfb = Facade.Instance.ResourcesLoad<NewHitLineEffect>("pfb_NewHitLinePrefectEffect");
    hitLinePrefectEffectPool = new PureObjectPool<NewHitLineEffect>((pool) => {
      NewHitLineEffect anim = GameObject.Instantiate<NewHitLineEffect>(hitlinePerfectEffectPfb, transform);
      anim.pool = pool;
      return anim;
    });
    hitLinePrefectEffectPool.Spawn2Cache(5);

    HitLineEffect hitlinePerfectEffectEndlessPfb = Facade.Instance.ResourcesLoad<HitLineEffect>("pfb_HitLinePrefectEffectEndless");
    hitLinePrefectEffectEndlessPool = new PureObjectPool<HitLineEffect>((pool) => {
      HitLineEffect anim = GameObject.Instantiate<HitLineEffect>(hitlinePerfectEffectEndlessPfb, transform);
      anim.pool = pool;
      return anim;
    });
    hitLinePrefectEffectEndlessPool.Spawn2Cache(3);


    // Both HitLineEffect prefabs are loaded before either pool is built. The two pools share a
    // component type but instantiate different prefabs, and each instance's pool field records
    // which pool it came from.
    HitLineEffect hitLineEffectPfb = Facade.Instance.ResourcesLoad<HitLineEffect>("pfb_HitLineEffect");
    HitLineEffect hitLineEffectPfb_shuimo = Facade.Instance.ResourcesLoad<HitLineEffect>("pfb_HitLineEffect_ShuiMo");

    hitLineEffectPool = new PureObjectPool<HitLineEffect>((pool) => {
      HitLineEffect anim = GameObject.Instantiate<HitLineEffect>(hitLineEffectPfb, transform);
      anim.pool = pool;
      return anim;
    });
    hitLineEffectPool.Spawn2Cache(3);

    hitLineEffectPool_shuimo = new PureObjectPool<HitLineEffect>((pool) => {
      HitLineEffect anim = GameObject.Instantiate<HitLineEffect>(hitLineEffectPfb_shuimo, transform);
      anim.pool = pool;
      return anim;
    });
    hitLineEffectPool_shuimo.Spawn2Cache(3);

    SnakeTouchAnim snakeTouchAnimPfb = Facade.Instance.ResourcesLoad<SnakeTouchAnim>("pfb_SnakeTouchAnim");
    snakeTouchAnimPool = new PureObjectPool<SnakeTouchAnim>((pool) => {
      SnakeTouchAnim anim = GameObject.Instantiate<SnakeTouchAnim>(snakeTouchAnimPfb, transform);
      anim.pool = pool;
      return anim;
    });
    snakeTouchAnimPool.Spawn2Cache(3);

    // Same component type as snakeTouchAnimPool, built from a separate prefab.
    SnakeTouchAnim snakeTouchAnimEndlessPfb = Facade.Instance.ResourcesLoad<SnakeTouchAnim>("pfb_SnakeTouchAnimEndless");
    snakeTouchAnimEndlessPool = new PureObjectPool<SnakeTouchAnim>((pool) => {
      SnakeTouchAnim anim = GameObject.Instantiate<SnakeTouchAnim>(snakeTouchAnimEndlessPfb, transform);
      anim.pool = pool;
      return anim;
    });
    snakeTouchAnimEndlessPool.Spawn2Cache(3);

    CrownAndDiamondEatEffect hitCrownDiamondEatPfb = Facade.Instance.ResourcesLoad<CrownAndDiamondEatEffect>("pfb_EatCrownAndDiamondEffect");
    hitCrownDiamondEatPool = new PureObjectPool<CrownAndDiamondEatEffect>((pool) => {
      CrownAndDiamondEatEffect anim = GameObject.Instantiate<CrownAndDiamondEatEffect>(hitCrownDiamondEatPfb, transform);
      anim.pool = pool;
      return anim;
    });
    hitCrownDiamondEatPool.Spawn2Cache(3);

    // Handled like gotScoreHitPool, but with 1 passed to the constructor.
    if (lineStageBoomPool != null) {
      lineStageBoomPool.RecycleAll();
    } else {
      lineStageBoomPool = new MonoObjectPool<LineStageBoomEffect>(
        Facade.Instance.ResourcesLoad<GameObject>("pfb_LineStageBoomEffect"),
        transform, 1);
    }
  }
}
