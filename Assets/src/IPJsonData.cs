/*
 * The part of the IP look-up reply (JSON) that IPTool reads: the two-letter country code.
 */
using System;

[Serializable]
public class IPJsonData
{
    public string countryCode;
}
