/*
 * A station of the music service's catalogue (RequestStationInfo): the category id and code that
 * its item pages are requested with.
 */
public class StationData
{
    public string categoryCode;
    public string categoryID;
}
