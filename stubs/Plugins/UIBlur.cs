// Stand-in for the UI blur effect (the blur behind panels, a renderer effect): nothing is drawn, so a request to redraw
// the blur (NeedUpdate) does nothing.
public static class UIBlur
{
    public static void NeedUpdate()
    {
    }
}
