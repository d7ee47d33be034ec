/*
 * Builds fly-in reward animations for diamonds, energy and revives as ActionQueue node trees that
 * the caller runs. Each builder splits a count over four pooled pieces. A piece first spreads out
 * from startPos, then flies to the target. On arrival it adds its share to the player's total,
 * returns to its pool and plays a sound, and then a scale action runs on targetTransf. Awake
 * creates the three pools and the deduct heart from loaded prefabs, all parented to this panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class AnimElementPanel : MonoBehaviour
{
    public GameObjectPool flyDiamondPool;
    public Image heart4Deduct;
    public GameObjectPool flyHeartPool;
    public GameObjectPool flyRevivePool;
    public float flyDiamondDisperseTime;
    public float flyDiamondMoveSpeed;
    /// <summary>
    /// This and the next two arrays are indexed by piece number 0 to 3, so each needs at least four
    /// entries.
    /// </summary>
    public static Vector3[] disperseOffset = new Vector3[] {
        new Vector3(53,53),new Vector3(-50,40),new Vector3(45,-45),new Vector3(-30,-40)
    };
    public static Vector3[] diamondSize = new Vector3[]{
        new Vector3(1.3f,1.3f,1),new Vector3(1.1f,1.1f,1),new Vector3(0.9f,0.9f,1),new Vector3(1,1,1)
    };
    public static float[] flyMove2PlayerItemDelay = new float[] {
        0.1f,0.3f,0.25f,0.4f
    };
    public AnimationCurve diamondAnimCurve;
    void Awake()
    {
        flyDiamondPool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyDiamond"), transform);
        flyHeartPool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyEnergy"), transform);
        flyRevivePool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyRevive"), transform);
        heart4Deduct = Instantiate(Facade.Instance.ResourcesLoad<Image>("pfb_Heart4Deduct"), transform);
    }

    /// <summary>
    /// Splits the count into three equal shares plus the remainder on the last piece: 10 gives 10/4
    /// = 2 and 10 % 4 = 2, so [2, 2, 2, 4], which sums back to 10. A count of 3 gives [0, 0, 0, 3],
    /// so three pieces still fly and call DiamondUP(0).
    /// </summary>
    public ActionQueue.Node GetFlyDiamondNode(
        Vector3 targetPos, Vector3 startPos, int diamondCount, Transform targetTransf)
    {
        var w = diamondCount % 4;
        var diamondCountPerFly = new int[] { diamondCount / 4, diamondCount / 4, diamondCount / 4, diamondCount / 4 + w };
        var rootNode = new ActionQueue.Node();
        // Every piece gets its own chain under rootNode: a disperse node, then a fly node, then a
        // scale node.
        for (int i = 0; i != 4; ++i)
        {
            var fd = flyDiamondPool.AllocateDontActive();
            fd.transform.localScale = diamondSize[i];
            var clockWise = false;
            MoveAction ma = default(MoveAction);
            var target = startPos + disperseOffset[i];
            ma.Init(fd.transform, flyDiamondDisperseTime, startPos, target, clockWise);
            var c1 = new ActionQueue.Node();
            c1.PushAction(ma.Update);
            rootNode.Attacth2SelfNextNode(c1);
            Move2TargetFixUI m2t = default(Move2TargetFixUI);
            // Flight time is distance over speed: 600 units at a speed of 1200 take 0.5. The
            // diamond target is read from GameOverPanel.GetPlayerDiamondPos during the flight,
            // while the time is taken from the distance to targetPos.
            var dist1 = Vector3.Distance(target, targetPos);
            // Copied into a local variable so that each lambda captures its own piece's share and
            // not the loop index.
            var gotRewardCount = diamondCountPerFly[i];
            m2t.Init(fd.transform, dist1 / flyDiamondMoveSpeed, target, () => GameOverPanel.GetPlayerDiamondPos(), false, () =>
             { Facade.Instance.DiamondUP(gotRewardCount); flyDiamondPool.Recycle(fd); Facade.Instance.PlaySound("ManyDiamond", false); }, false, flyMove2PlayerItemDelay[i] * 0.2f);
            var c2 = new ActionQueue.Node();
            c2.PushAction(m2t.Update);
            c1.Attacth2SelfNextNode(c2);
            ScaleAction sc = default(ScaleAction);
            // Uses a duration of 0.15 and diamondAnimCurve for both curves, and runs on
            // targetTransf once for each arriving piece.
            sc.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            c2.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(sc.Update));
        }
        return rootNode;
    }
    /// <summary>
    /// Same structure as GetFlyDiamondNode, but it uses the revive pool, flies to the fixed
    /// targetPos and adds each share with ReviveUP.
    /// </summary>
    public ActionQueue.Node GetFlyReviveNode(
        Vector3 targetPos, Vector3 startPos, int diamondCount, Transform targetTransf)
    {
        var w = diamondCount % 4;
        var diamondCountPerFly = new int[] { diamondCount / 4, diamondCount / 4, diamondCount / 4, diamondCount / 4 + w };
        var rootNode = new ActionQueue.Node();
        for (int i = 0; i != 4; ++i)
        {
            var fd = flyRevivePool.AllocateDontActive();
            fd.transform.localScale = diamondSize[i];
            var clockWise = false;
            MoveAction ma = default(MoveAction);
            var target = startPos + disperseOffset[i];
            ma.Init(fd.transform, flyDiamondDisperseTime, startPos, target, clockWise);
            var c1 = new ActionQueue.Node();
            c1.PushAction(ma.Update);
            rootNode.Attacth2SelfNextNode(c1);
            MoveAction m2t = default(MoveAction);
            var dist1 = Vector3.Distance(target, targetPos);
            var gotRewardCount = diamondCountPerFly[i];
            m2t.Init(fd.transform, dist1 / flyDiamondMoveSpeed, target, targetPos, false, () =>
             { Facade.Instance.ReviveUP(gotRewardCount); flyRevivePool.Recycle(fd); Facade.Instance.PlaySound("ManyDiamond", false); }, false, flyMove2PlayerItemDelay[i] * 0.2f);
            var c2 = new ActionQueue.Node();
            c2.PushAction(m2t.Update);
            c1.Attacth2SelfNextNode(c2);
            ScaleAction sc = default(ScaleAction);
            sc.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            c2.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(sc.Update));
        }
        return rootNode;
    }
    /// <summary>
    /// Same structure as GetFlyReviveNode, but it uses the heart pool and adds each share with
    /// EnergyUP.
    /// </summary>
    public ActionQueue.Node GetFlyEnergyNode(
    Vector3 targetPos, Vector3 startPos, int diamondCount, Transform targetTransf)
    {
        var w = diamondCount % 4;
        var diamondCountPerFly = new int[] { diamondCount / 4, diamondCount / 4, diamondCount / 4, diamondCount / 4 + w };
        var rootNode = new ActionQueue.Node();
        for (int i = 0; i != 4; ++i)
        {
            var fd = flyHeartPool.AllocateDontActive();
            fd.transform.localScale = diamondSize[i];
            var clockWise = false;
            MoveAction ma = default(MoveAction);
            var target = startPos + disperseOffset[i];
            ma.Init(fd.transform, flyDiamondDisperseTime, startPos, target, clockWise);
            var c1 = new ActionQueue.Node();
            c1.PushAction(ma.Update);
            rootNode.Attacth2SelfNextNode(c1);
            MoveAction m2t = default(MoveAction);
            var dist1 = Vector3.Distance(target, targetPos);
            var gotRewardCount = diamondCountPerFly[i];
            m2t.Init(fd.transform, dist1 / flyDiamondMoveSpeed, target, targetPos, false, () =>
             { Facade.Instance.EnergyUP(gotRewardCount); flyHeartPool.Recycle(fd); Facade.Instance.PlaySound("ManyDiamond", false); }, false, flyMove2PlayerItemDelay[i] * 0.2f);
            var c2 = new ActionQueue.Node();
            c2.PushAction(m2t.Update);
            c1.Attacth2SelfNextNode(c2);
            ScaleAction sc = default(ScaleAction);
            sc.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            c2.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(sc.Update));
        }
        return rootNode;
    }
}
