/*
 * Kinds of item a reward or purchase grants (Facade.GetItem): diamonds, energy (hearts), revives,
 * unlimited revives for a time, unlimited hearts for a time, and removal of pop-up ads.
 */
public enum ItemType
{
    Diamond,
    Energy,
    Revive,
    InfRevive,
    InfHeart,
    RemoveAD
}
