using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off switch of the options. Its Button calls OnClicked, which flips it and reports the
/// new value; Init only sets it.
/// </summary>
public class ToggleSlider : MonoBehaviour
{
    public delegate void OnValueChanged(bool value);

    public Button button;
    public GameObject OnObj;
    public GameObject OffObj;

    bool value;
    OnValueChanged del;

    public void Init(bool value)
    {
        this.value = value;
        OnObj.SetActive(value);
        OffObj.SetActive(!value);
    }

    public void SetDel(OnValueChanged del)
    {
        this.del = del;
    }

    public void OnClicked()
    {
        Init(!value);
        del(value);
        AudioManager.Instance.PlayButtonSound(ButtonSound.OK);
    }
}
