using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One block on the board: the wrapper object that GamePlayer.createBlockObj makes around a copy of
/// the block prefab (MeshObj). It keeps the block's cells, picks up the touch through its
/// BoxCollider, and falls through its Rigidbody when the board is dropped.
/// </summary>
public class Block : MonoBehaviour
{
    /// <summary>
    /// The prefab models are one unit per cell.
    /// </summary>
    public static float blockModelScaleFactor { get { return 1f; } }

    private static readonly float defaultTweenTime = 0.2f;

    int index;
    bool isTarget;
    List<Int3> positions;
    Int3 direction;
    Int3 moved;
    GameObject meshObj;
    bool selected;
    bool shine;

    bool isTween = false;
    Vector3 tweenFrom;
    Vector3 tweenTo;
    float tweenTime;
    float tweenDuration;
    AnimationCurve tweenCurve;
    bool tweenLandSound;

    public bool IsTarget { get { return isTarget; } }
    public Int3 Direction { get { return direction; } }
    /// <summary>
    /// The offset of the block since the stage was loaded.
    /// </summary>
    public Int3 Moved { get { return moved; } }
    public int Length { get { return positions.Count; } }
    public GameObject MeshObj { get { return meshObj; } }

    public bool Selected
    {
        get { return selected; }
        set
        {
            selected = value;
            // A block picked up while it still slides is put on its cells first, so the drag
            // starts from them.
            if (selected && isTween)
            {
                isTween = false;
                transform.localPosition = tweenTo;
            }
        }
    }

    public void Init(int index, BlockData data, GameObject meshObj)
    {
        this.index = index;
        this.isTarget = data.isTarget;
        this.meshObj = meshObj;
        moved = Int3.Zero;

        // The cells are kept in order along the block's axis, so the direction points from the
        // first cell to the second and the leading cell is the last one.
        positions = new List<Int3>(data.positions);
        positions.Sort((Int3 a, Int3 b) => Int3.Dot(a, Int3.One) - Int3.Dot(b, Int3.One));
        direction = positions[1] - positions[0];

        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.isTrigger = true;
        col.center = Vector3.zero;
        col.size = Vector3.one + direction.ToVec3() * (positions.Count - 1);

        Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
        rigid.isKinematic = true;
        rigid.useGravity = false;
    }

    /// <summary>
    /// Places the block on its cells at once. The wrapper is one cell wide; the model lies along
    /// its local x axis and is turned to the block's direction.
    /// </summary>
    public void ResetTransform(Int3 size, float blockScale, float blockMargin)
    {
        isTween = false;
        transform.localPosition = GetWorldPosition(size, blockScale);
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one * blockScale;

        if (meshObj != null)
        {
            Transform meshTm = meshObj.transform;
            meshTm.localPosition = Vector3.zero;
            if (direction.y != 0)
            {
                meshTm.localRotation = Quaternion.Euler(0f, 0f, 90f);
            }
            else if (direction.z != 0)
            {
                meshTm.localRotation = Quaternion.Euler(0f, -90f, 0f);
            }
            else
            {
                meshTm.localRotation = Quaternion.identity;
            }
            meshTm.localScale = Vector3.one * (1f - blockMargin) * blockModelScaleFactor;
        }
    }

    /// <summary>
    /// Slides the block from where it is to its cells. Without a curve it eases out over a short
    /// time; with one, the curve gives the share of the way at each second and its last key ends
    /// the slide. landSound plays a block sound when it arrives (the blocks dropping in at the
    /// start).
    /// </summary>
    public void TweenPosition(Int3 size, float blockScale, float blockMargin, AnimationCurve curve = null, bool landSound = false)
    {
        tweenFrom = transform.localPosition;
        tweenTo = GetWorldPosition(size, blockScale);
        tweenTime = 0f;
        tweenCurve = curve;
        tweenLandSound = landSound;
        tweenDuration = defaultTweenTime;
        if (curve != null && curve.length > 0)
        {
            tweenDuration = curve.keys[curve.length - 1].time;
        }
        isTween = true;
    }

    void Update()
    {
        if (!isTween)
            return;

        tweenTime += Time.deltaTime;
        if (tweenTime >= tweenDuration)
        {
            isTween = false;
            transform.localPosition = tweenTo;
            if (tweenLandSound)
            {
                PlayLandSound();
            }
            return;
        }

        float rate;
        if (tweenCurve != null)
        {
            rate = tweenCurve.Evaluate(tweenTime);
        }
        else
        {
            float remain = 1f - tweenTime / tweenDuration;
            rate = 1f - remain * remain * remain;
        }
        transform.localPosition = tweenFrom + (tweenTo - tweenFrom) * rate;
    }

    void PlayLandSound()
    {
        AudioClip[] clips = AudioManager.Instance.BlockBlockSFXs;
        if (clips == null || clips.Length == 0)
            return;
        AudioManager.Instance.PlaySE(clips[index % clips.Length], transform.position, AudioManager.SEVolume, 1f, false);
    }

    /// <summary>
    /// The current cells, in order along Direction: the leading cell is last.
    /// </summary>
    public List<Int3> GetPositions()
    {
        return new List<Int3>(positions);
    }

    /// <summary>
    /// Moves the cells only; TweenPosition or ResetTransform moves the object to them.
    /// </summary>
    public void Move(Int3 delta)
    {
        for (int i = 0; i < positions.Count; i++)
        {
            positions[i] = positions[i] + delta;
        }
        moved = moved + delta;
    }

    /// <summary>
    /// The centre of the current cells in the stage's local space.
    /// </summary>
    public Vector3 GetWorldPosition(Int3 size, float blockScale)
    {
        Vector3 sum = Vector3.zero;
        for (int i = 0; i < positions.Count; i++)
        {
            sum += positions[i].ToVec3();
        }
        return BlockHelper.blockPosToWorldPos(size, sum / positions.Count, blockScale);
    }

    public void HintShine()
    {
        if (shine)
            return;
        shine = true;
        Debug.Log(string.Format("[Block] {0} hint shine", index));
    }

    public void StopShine()
    {
        if (!shine)
            return;
        shine = false;
        Debug.Log(string.Format("[Block] {0} stop shine", index));
    }
}
