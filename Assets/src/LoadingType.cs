/*
 * What the DIY loading panel was opened for: nothing yet, entering DIY, choosing a DIY stage, or
 * importing a song from the device. An import opens the panel as a stage choice (tips and the back
 * button, which raises StopImportMusic).
 */
public enum LoadingType
{
    NONE,
    DIYENTER,
    DIYSTAGESELECT,
    DIYIMPORT = DIYSTAGESELECT
}
