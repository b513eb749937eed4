using UnityEngine;

/// <summary>
/// The tutorial's guides over the board: the drag step (stage 0) and the camera step (stage 1),
/// each a panel with a hand placeholder.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	public GameObject StepDrag;
	public GameObject StepCamera;

	void Awake()
	{
		StepDrag.SetActive(false);
		StepCamera.SetActive(false);
	}

	public bool IsStepCamera { get { return StepCamera.activeSelf; } }

	public void ShowStepDrag()
	{
		StepDrag.SetActive(true);
		StepCamera.SetActive(false);
		Debug.Log("[TutorialUI] step drag");
	}

	public void ShowStepCamera()
	{
		StepDrag.SetActive(false);
		StepCamera.SetActive(true);
		Debug.Log("[TutorialUI] step camera");
	}

	public void HideStepCamera()
	{
		StepCamera.SetActive(false);
		Debug.Log("[TutorialUI] step camera done");
	}

	public void HideAll()
	{
		StepDrag.SetActive(false);
		StepCamera.SetActive(false);
	}
}
