/*
 * Ad networks the mediation can name. Only Unknown has an explicit value, 0, and each later member
 * is one more than the one before it, so AdColony is 1 and AdMob is 2. Inserting a member shifts
 * every later number. _360 and _4399 start with an underscore because C# names cannot begin with a
 * digit.
 */
namespace TaurusXAdSdk.Api {
    public enum Network
    {
        Unknown = 0,
        AdColony,
        AdMob,
        AppLovin,
        Chartboost,
        Facebook,
        IronSource,
        MoPub,
        Unity,
        Marketplace,
        Fyber,
        InMobi,
        Vungle,
        Dfp,
        Creative,
        DUAdPlatform,
        BaiDu,
        DisplayIo,
        TouTiao,
        GDT,
        Amazon,
        Flurry,
        Tapjoy,
        _360,
        XiaoMi,
        _4399,
        OPPO,
        vivo,
        Mobvista,
        Nend,
        Adgeneration,
        Maio,
        AliGames,
        Criteo,
        ZhongHui_Ads,
        TMS,
        Five,
		KuaiShou,
		IMobile,
        Pangle,
		Sigmob
    }
}
