/*
 * A newer app version found online: version, the lowest version that must update (minversion),
 * and the update note in each of the game's 15 languages, one field per SystemLanguage name, which
 * the update prompt picks by the current language (Facade.Setup.cs reads the field by name).
 */
using System;

[Serializable]
public class NewVersionData
{
    public string version = "";
    public string minversion = "";

    public string English = "";
    public string ChineseSimplified = "";
    public string ChineseTraditional = "";
    public string Arabic = "";
    public string French = "";
    public string German = "";
    public string Indonesian = "";
    public string Italian = "";
    public string Japanese = "";
    public string Korean = "";
    public string Portuguese = "";
    public string Russian = "";
    public string Spanish = "";
    public string Thai = "";
    public string Vietnamese = "";
}
