public static class ResourceManagerConst
{
    public const string spr_DiamondIcon                 = "Icon_Diamond";
    public const string spr_EnergyIcon                  = "icon_topbar_hearts";

    /// <summary>
    /// This text differs from the energy icon only by a trailing space and 1, so the two names
    /// point to different sprites.
    /// </summary>
    public const string spr_ReviveIcon                  = "icon_topbar_hearts 1";

    //上边栏皇冠
    public const string spr_IconCrown = "icon_list_crown_hover";
    /// <summary>
    /// 普通模式排行榜章节默认显示
    /// </summary>
    public const string spr_stageCrownDisabled          = "spr_stageCrownDisabled";
    /// <summary>
    /// 普通模式排行榜章节通关
    /// </summary>
    public const string spr_stageCrown                  = "spr_stageCrown";

    /// <summary>
    /// 底部主页按钮选择
    /// </summary>
    public const string spr_bar_homeOpen                = "icon_Bottom bar_home@2x";
    /// <summary>
    /// 底部主页按钮非选择
    /// </summary>
    public const string spr_bar_homeClose               = "icon_Bottom bar_home02@2x";
    /// <summary>
    /// 底部商店按钮选择
    /// </summary>
    public const string spr_bar_StoreOpen               = "icon_Bottom bar_store@2x";
    /// <summary>
    /// 底部商店按钮非选择
    /// </summary>
    public const string spr_bar_StoreClose              = "icon_Bottom bar_store02@2x";
    /// <summary>
    /// 底部设置按钮选择
    /// </summary>
    public const string spr_bar_SettingOpen             = "icon_Bottom bar_setting@2x";
    /// <summary>
    /// 底部设置按钮非选择
    /// </summary>
    public const string spr_bar_SettingClose            = "icon_Bottom bar_setting02@2x";

    /// <summary>
    /// 关卡模式标签页选中状态
    /// </summary>
    public const string spr_tab_musicListOpen           = "spr_tab_musicListOpen";
    /// <summary>
    /// This is the counterpart of spr_tab_pk_normal below, and a tab switch moves between the two
    /// names.
    /// </summary>
    public const string spr_tab_pk_selected             = "spr_tab_pk_selected";
    /// <summary>
    /// 关卡模式标签页默认状态
    /// </summary>
    public const string spr_tab_pk_normal               = "spr_tab_pk_normal";

    /// <summary>
    /// This is the counterpart of spr_tab_musicListOpen above.
    /// </summary>
    public const string spr_tab_musicListClose          = "spr_tab_musicListClose";
    /// <summary>
    /// 用于盒子内部模式切换时使用，模式选择时显示
    /// </summary>
    public const string spr_icon_normol                 = "icon_normal";
    /// <summary>
    /// This is the counterpart of spr_icon_normol. The lookup uses the string value, not the field
    /// name.
    /// </summary>
    public const string spr_icon_select                 = "icon_select";
    public const string spr_StageStartButton            = "spr_StageStartButton";

    /// <summary>
    /// 无限模式皇冠默认显示
    /// </summary>
    public const string spr_IconDisableCrown            = "icon_list_crown_normal";

    /// <summary>
    /// 无限模式奖杯默认显示
    /// </summary>
    public const string spr_IconDisableCup              = "spr_icon_jiangb";
    /// <summary>
    /// 无限模式奖杯
    /// </summary>
    public const string spr_IconCup                     = "spr_jiangbei";

    /// <summary>
    /// 无限模式皇冠通关
    /// </summary>
    public const string spr_IconCrownBig                = "icon_crown_big";

    /// <summary>
    /// 购买DIY设定图片选中情况下
    /// </summary>
    public const string spr_diySelect                   = "Select";
    /// <summary>
    /// 购买DIY设定图片未选中情况下
    /// </summary>
    public const string spr_diyNoSelect                 = "Noselect";

    /// <summary>
    /// 复活，多次复活图片
    /// </summary>
    public const string spr_ManyRevives                 = "Group 3(1)";

    public const string spr_Equip                       = "icon_btn_bg";
    /// <summary>
    /// Eight gift names are numbered 0 to 7 in both field and text, so index n maps to Lottery0n.
    /// For example, 3 gives Lottery03, and any index above 7 has no entry here.
    /// </summary>
    public const string spr_Gift_0                      = "Lottery00";
    public const string spr_Gift_1                      = "Lottery01";
    public const string spr_Gift_2                      = "Lottery02";
    public const string spr_Gift_3                      = "Lottery03";
    public const string spr_Gift_4                      = "Lottery04";
    public const string spr_Gift_5                      = "Lottery05";
    public const string spr_Gift_6                      = "Lottery06";
    public const string spr_Gift_7                      = "Lottery07";
    /// <summary>
    /// This is a different sprite from spr_Equip, despite the similar field name.
    /// </summary>
    public const string spr_Equiped                     = "Rectangle 8";

    /// <summary>
    /// 音乐打开图标
    /// </summary>
    public const string spr_SoundOpen                   = "icon_set_se";
    /// <summary>
    /// 音乐关闭图标
    /// </summary>
    public const string spr_SoundClose                  = "icon_set_se02@2x";

    /// <summary>
    /// The leading space is part of each of these seven names, so trimming it would make the lookup
    /// miss. Index n from 0 to 6 gives " Combined Shape0n".
    /// </summary>
    public const string spr_TapColorBg0                 = " Combined Shape00";
    public const string spr_TapColorBg1                 = " Combined Shape01";
    public const string spr_TapColorBg2                 = " Combined Shape02";
    public const string spr_TapColorBg3                 = " Combined Shape03";
    public const string spr_TapColorBg4                 = " Combined Shape04";
    public const string spr_TapColorBg5                 = " Combined Shape05";
    public const string spr_TapColorBg6                 = " Combined Shape06";
    public const string spr_StageDiamond                = "spr_StageDiamond";

    /// <summary>
    /// Play and pause icon names for the same button.
    /// </summary>
    public const string spr_HomeTryListenPlay           = "icon_home_player";
    public const string spr_HomeTryListenPause          = "icon_home_player02";
    public const string spr_Locked                      = "icon_clock";
    /// <summary>
    /// This on/off pair is separate from spr_SoundOpen and spr_SoundClose, which name other
    /// sprites.
    /// </summary>
    public const string spr_SoundOff                    = "icon_off";
    public const string spr_SoundON                     = "icon_ON";
    /// <summary>
    /// This names a different sprite from spr_ManyRevives, despite the nearly identical field name.
    /// </summary>
    public const string spr_ManyRevive                  = "500size";
    /// <summary>
    /// 音乐收藏
    /// </summary>
    public const string spr_icon_collect                = "spr_icon_collect";
    /// <summary>
    /// This is the counterpart of spr_icon_collect above.
    /// </summary>
    public const string spr_icon_collect_normal         = "spr_icon_collect_normal";

    public const string spr_no_network                  = "spr_no_network";

    /// <summary>
    /// 音乐盒子新出的模式中水墨画的底光
    /// </summary>
    public const string shuimo_light                    = "shuimo_light";

    /// <summary>
    /// This is separate from shuimo_light, so the two names point to different assets.
    /// </summary>
    public const string Light                           = "Light";
}
