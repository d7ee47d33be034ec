/*
 * A Mission subclass whose overrides only call the base behaviour.
 */
using UnityEngine;

public class MissionLoginReward : Mission
{
    protected override void OnGotBonusFinish()
    {
        base.OnGotBonusFinish();
    }
    public override void Init(int prossage, bool got)
    {
        base.Init(prossage, got);
    }
}
