#if UNITY_IOS
using AOT;
using System;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class AdContentInfoClient : IAdContentInfoClient

    {
        // 引用 c++ 实例的指针
        private IntPtr mContentInfo;
        
        public AdContentInfoClient(IntPtr contentInfo) {
            mContentInfo = contentInfo;
        }

        /// 标题
        public string GetTitle()
        {
            return Externs.TXADGetAdContentInfoTitle(mContentInfo);
        }

        /// 子标题/推广语(目前开屏支持)
        public string GetSubTitle()
        {
            return Externs.TXADGetAdContentInfoSubTitle(mContentInfo);
        }

        /// 正文
        public string GetBody()
        {
            return Externs.TXADGetAdContentInfoBody(mContentInfo);
        }

        /// 广告主
        public string GetAdvertiser()
        {
            return Externs.TXADGetAdContentInfoAdvertiser(mContentInfo);
        }

        /// 行动号召语
        public string GetCallToAction()
        {
            return Externs.TXADGetAdContentInfoCallToAction(mContentInfo);
        }

        /// 应用包名
        public string GetPkgName()
        {
            return "";
        }

        /// 是否是应用广告
        public AdContentInfo.IsApp GetIsApp()
        {
            return (AdContentInfo.IsApp)Externs.TXADGetAdContentInfoIsApp(mContentInfo);
        }

        /// 内容类型
        public AdContentInfo.ContentType GetContentType()
        {
            return (AdContentInfo.ContentType)Externs.TXADGetAdContentInfoContentType(mContentInfo);
        }

        /// 广告渲染类型
        public AdContentInfo.RenderType GetRenderType()
        {
            return (AdContentInfo.RenderType)Externs.TXADGetAdContentInfoRenderType(mContentInfo);
        }

        /// 竞价模式 (优量汇下 0 普通CPT, 1 RTA)
        public Int32 GetAdMode()
        {
            return (Int32)Externs.TXADGetAdContentInfoAdMode(mContentInfo);
        }

        /// 图标url
        public string GetIconUrl()
        {
            return Externs.TXADGetAdContentInfoIconUrl(mContentInfo);
        }

        /// 大图url
        public string GetImageUrl()
        {
            return Externs.TXADGetAdContentInfoImageUrl(mContentInfo);
        }

        /// 视频url
        public string GetVideoUrl()
        {
            return Externs.TXADGetAdContentInfoVideoUrl(mContentInfo);
        }

        /// 点击跳转链接
        public string GetClickUrl()
        {
            return Externs.TXADGetAdContentInfoClickUrl(mContentInfo);
        }

        /// 额外参数，tt 返回评分
        public string GetRatinig()
        {
            return Externs.TXADGetAdContentInfoRating(mContentInfo);
        }

        /// 额外参数 qm 返回价格
        public string GetPrice()
        {
            return Externs.TXADGetAdContentInfoPrice(mContentInfo);
        }

        /// 额外参数 qm 返回store
        public string GetStore()
        {
            return Externs.TXADGetAdContentInfoStore(mContentInfo);
        }
   

    }
}
#endif
