#if UNITY_IOS
using System;
using AOT;
using UnityEngine;
using TaurusXAdSdk.Api;


namespace TaurusXAdSdk.Platforms.iOS
{
    public class AdUnitClient :Common.IAdUnitClient
    {
        // 原生指针
        IntPtr mAdUnit;
        public AdUnitClient(IntPtr adUnit)
        {
            mAdUnit = adUnit;
        }

        public string GetName()
        {
            return Externs.TXADGetAdUnitName(mAdUnit);
        }

        public string GetId()
        {
            return Externs.TXADGetAdUnitId(mAdUnit);
        }

    }
}
#endif
