/// <summary>
/// The sound a button plays when clicked; serialized on ButtonUI, so new values go at the end.
/// </summary>
public enum ButtonSound
{
    OK,
}
