using UnityEngine;

/// <summary>
/// The backdrop behind the board: the stage skin's texture, and the skin's gradient that
/// BackgroundUI samples every frame for its top and bottom colours.
/// </summary>
public class Background : MonoBehaviour
{
    /// <summary>
    /// The gradient shown before a stage skin is applied.
    /// </summary>
    public Gradient gradient;

    Texture2D texture;
    GamePlayer game;

    void Awake()
    {
        game = FindObjectOfType<GamePlayer>();
    }

    /// <summary>
    /// GamePlayer.LoadStage calls this with the new stage's skin texture after setting its
    /// StageInfo, so the gradient of that skin is taken along with it.
    /// </summary>
    public void ChangeBackground(Texture2D texture)
    {
        this.texture = texture;

        if (game == null)
        {
            game = FindObjectOfType<GamePlayer>();
        }
        if (game != null && game.StageInfo != null && game.StageInfo.skin != null
            && game.StageInfo.skin.backgroundGradient != null)
        {
            gradient = game.StageInfo.skin.backgroundGradient;
        }
        Debug.Log(string.Format("[Background] {0}", texture != null ? texture.name : "no texture"));
    }

    public Color Evaluate(float t)
    {
        if (gradient == null)
            return Color.white;
        return gradient.Evaluate(t);
    }
}
