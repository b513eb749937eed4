using UnityEngine;

/// <summary>
/// On the Main Camera: the player's touch on the board while a stage is played. A press on a block
/// picks it up and the drag slides it along its axis; a press off the blocks turns the board.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Degrees the board turns for a drag across the whole screen width.
    /// </summary>
    public float RotateSpeed = 180f;

    enum DragState
    {
        None,
        Block,
        Rotate,
    }

    GamePlayer game;
    DragState dragState = DragState.None;
    Vector3 pressPosition;
    Vector3 lastPosition;
    Quaternion pressRotation;
    bool rotated;
    /// <summary>
    /// The screen vector of one stage unit along the selected block's axis.
    /// </summary>
    Vector2 screenDirection;

    bool hasStartTransform = false;
    Vector3 startPosition;
    Quaternion startRotation;

    void Start()
    {
        game = FindObjectOfType<GamePlayer>();
        KeepStartTransform();
    }

    void KeepStartTransform()
    {
        if (hasStartTransform)
            return;
        hasStartTransform = true;
        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    /// <summary>
    /// Called when a stage is loaded, after GamePlayer has turned the board back: a drag in
    /// progress ends, and with reset the camera goes back to where the scene put it.
    /// </summary>
    public void ResetRotation(bool reset)
    {
        KeepStartTransform();
        dragState = DragState.None;
        if (reset)
        {
            transform.position = startPosition;
            transform.rotation = startRotation;
        }
    }

    /// <summary>
    /// The board takes no touch while the in-game stores, a popup or the solver's indicator are
    /// open.
    /// </summary>
    bool IsInputBlocked()
    {
        MainUI ui = MainUI.Instance;
        if (ui == null)
            return false;
        return ui.HintStore.IsShow || ui.UndoStore.IsShow || ui.CommonPopupUI.IsShow
            || ui.IndicatorUI.gameObject.activeSelf;
    }

    void Update()
    {
        if (game == null)
        {
            game = FindObjectOfType<GamePlayer>();
            if (game == null)
                return;
        }

        if (dragState == DragState.Block)
        {
            UpdateBlockDrag();
        }
        else if (dragState == DragState.Rotate)
        {
            UpdateRotate();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            Press();
        }
    }

    void Press()
    {
        if (!game.IsPlay || IsInputBlocked())
            return;

        pressPosition = Input.mousePosition;
        lastPosition = pressPosition;

        Camera camera = Camera.main;
        Ray ray = camera.ScreenPointToRay(pressPosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // A step into the hit face lands the point inside the block's cell.
            Block block = game.GetBlockAtPosition(hit.point + ray.direction * 0.01f);
            if (block != null && game.SelectBlock(block))
            {
                Vector3 origin = block.transform.position;
                Vector3 screenOrigin = camera.WorldToScreenPoint(origin);
                Vector3 screenEnd = camera.WorldToScreenPoint(origin + game.BlockMovableDirection());
                screenDirection = new Vector2(screenEnd.x - screenOrigin.x, screenEnd.y - screenOrigin.y);
                dragState = DragState.Block;
                return;
            }
        }

        // Off the blocks, or on a block that cannot be picked up now (the tutorial's camera
        // step): the drag turns the board.
        pressRotation = game.GetRotation();
        rotated = false;
        dragState = DragState.Rotate;
    }

    void UpdateBlockDrag()
    {
        // Finish releases the block itself when the target reaches the exit.
        if (!game.IsBlockSelected())
        {
            dragState = DragState.None;
            return;
        }

        Vector3 position = Input.mousePosition;
        Vector2 delta = new Vector2(position.x - lastPosition.x, position.y - lastPosition.y);
        lastPosition = position;

        // The drag of this frame projected on the block's axis on screen, in stage units.
        float magnitude = 0f;
        if (screenDirection.sqrMagnitude > 0f)
        {
            magnitude = Vector2.Dot(delta, screenDirection) / screenDirection.sqrMagnitude;
        }
        game.MoveBlock(magnitude);

        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            dragState = DragState.None;
            game.ReleaseSelectedBlock();
        }
    }

    void UpdateRotate()
    {
        if (!game.IsPlay)
        {
            dragState = DragState.None;
            return;
        }

        Vector3 position = Input.mousePosition;
        if (position != lastPosition)
        {
            lastPosition = position;
            float yaw = -(position.x - pressPosition.x) / Screen.width * RotateSpeed;
            float pitch = (position.y - pressPosition.y) / Screen.width * RotateSpeed;
            Quaternion turn = Quaternion.AngleAxis(yaw, Vector3.up) * Quaternion.AngleAxis(pitch, transform.right);
            game.SetRotation(turn * pressRotation);
            rotated = true;
        }

        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            dragState = DragState.None;
            if (rotated)
            {
                game.RotateEvent();
            }
        }
    }
}
