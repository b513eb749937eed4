/// <summary>
/// Names the two font weights a caller can pick: Basic or Bold.
/// </summary>
public enum FontType
{
    Basic,
    Bold,
}
