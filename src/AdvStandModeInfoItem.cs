/*
 * Holds the current pose, dress, face and action strings for the debug info panel, which
 * AdvStandMode fills after each scenario jump in debug mode. Each setter mirrors its value into
 * the matching Text when one is assigned. Each button copies its value to the system clipboard
 * through GUIUtility.systemCopyBuffer, so a value set with no Text attached can still be copied.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvStandModeInfoItem : MonoBehaviour
{
	private string _faceValue;
	private string _actionValue;
	private string _poseValue;
	private string _dressValue;

    public Text poseText;
    public Text dressText;
    public Text faceText;
    public Text actionText;
    public Button poseButton;
    public Button dressButton;
    public Button faceButton;
    public Button actionButton;

    public string FaceValue
	{
		get { return _faceValue; }
		set
		{
			_faceValue = value;
			// Unity's bool check on the component skips a Text that is unassigned or destroyed.
			if (faceText)
			{
				faceText.text = _faceValue;
			}
		}
	}

	public string ActionValue
	{
		get { return _actionValue; }
		set
		{
			_actionValue = value;
			if (actionText)
			{
				actionText.text = _actionValue;
			}
		}
	}

	public string PoseValue
	{
		get { return _poseValue; }
		set
		{
			_poseValue = value;
			if (poseText)
			{
				poseText.text = _poseValue;
			}
		}
	}

	public string DressValue
	{
		get { return _dressValue; }
		set
		{
			_dressValue = value;
			if (dressText)
			{
				dressText.text = _dressValue;
			}
		}
	}

    public void OnPoseButtonClick()
    {
        SetClipboardValue(PoseValue);
    }

    public void OnActionButtonClick()
    {
        SetClipboardValue(ActionValue);
    }

    public void OnFaceButtonClick()
    {
        SetClipboardValue(FaceValue);
    }

    public void OnDressButtonClick()
    {
        SetClipboardValue(DressValue);
    }

    private void SetClipboardValue(string value)
    {
        GUIUtility.systemCopyBuffer = value;
    }
}
