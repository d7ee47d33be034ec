/*
 * One level group of the home list's all page: the crowns its stages need (id), the span of
 * content it covers from top down to buttom, and the header UI showing it while it is in view.
 */
public class GroupScrollElement
{
    public int id;
    public float top;
    public float buttom;
    public bool inited;
    public StageGroupUI ui;
}
