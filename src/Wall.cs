using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The box around the board and its exit: the hole in the far wall, along the target block's axis,
/// that the target block leaves through. The box and the effects are placeholders that log.
/// </summary>
public class Wall : MonoBehaviour
{
    GameObject boxObj;
    GameObject goalObj;
    Int3 size;
    bool hasExit = false;
    Int3 exitCell;
    Int3 exitDirection;

    public GameObject GoalObj { get { return goalObj; } }

    public void Init(StageData data)
    {
        size = data.size;

        if (boxObj == null)
        {
            boxObj = new GameObject("Box");
            boxObj.transform.parent = transform;
        }
        boxObj.transform.localPosition = Vector3.zero;
        boxObj.transform.localRotation = Quaternion.identity;
        boxObj.transform.localScale = size.ToVec3() * GamePlayer.BlockScale;
        boxObj.SetActive(true);

        // The exit is the cell just past the far wall in line with the target block: the target
        // clears when its leading cell reaches size - 1 along its axis.
        hasExit = false;
        for (int i = 0; i < data.blocks.Count; i++)
        {
            if (!data.blocks[i].isTarget)
                continue;

            List<Int3> poss = new List<Int3>(data.blocks[i].positions);
            poss.Sort((Int3 a, Int3 b) => Int3.Dot(a, Int3.One) - Int3.Dot(b, Int3.One));
            exitDirection = poss[1] - poss[0];
            Int3 lead = poss[poss.Count - 1];
            exitCell = lead + (Int3.Dot(size, exitDirection) - Int3.Dot(lead, exitDirection)) * exitDirection;
            hasExit = true;
        }

        if (hasExit)
        {
            Debug.Log(string.Format("[Wall] box {0}, exit {1} along {2}", size, exitCell, exitDirection));
        }
        else
        {
            Debug.Log(string.Format("[Wall] box {0}, no exit", size));
        }
    }

    /// <summary>
    /// Puts the goal in the far wall's face, in front of the exit cell.
    /// </summary>
    public void CreateGoal()
    {
        if (!hasExit)
            return;

        if (goalObj == null)
        {
            goalObj = new GameObject("Goal");
            goalObj.transform.parent = transform;
        }
        Vector3 face = exitCell.ToVec3() - exitDirection.ToVec3() * 0.5f;
        goalObj.transform.localPosition = BlockHelper.blockPosToWorldPos(size, face, GamePlayer.BlockScale);
        goalObj.transform.localRotation = Quaternion.identity;
        goalObj.transform.localScale = Vector3.one * GamePlayer.BlockScale;
        goalObj.SetActive(true);
        Debug.Log(string.Format("[Wall] goal at {0}", exitCell));
    }

    public void createWave(Vector3 position, float size, Color color, bool flag)
    {
        Debug.Log(string.Format("[Wall] wave at {0} size {1}", position, size));
    }

    public void CreateClearEffect()
    {
        Debug.Log("[Wall] clear effect");
    }

    public void HideAnim()
    {
        Debug.Log("[Wall] hide");
        if (boxObj != null)
            boxObj.SetActive(false);
        if (goalObj != null)
            goalObj.SetActive(false);
    }
}
