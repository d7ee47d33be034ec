/*
 * What the DIY loading panel was opened for: nothing yet, entering DIY, choosing a DIY stage, or
 * importing a song from the device.
 */
public enum LoadingType
{
    NONE,
    DIYENTER,
    DIYSTAGESELECT,
    DIYIMPORT
}
