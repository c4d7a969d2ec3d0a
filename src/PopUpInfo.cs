/*
 * Serializable helper, not a component, that its owner drives to animate UI with LeanTween.
 * ScaleUp activates the popup, bounces it to full size over one second with Text as its label,
 * then shrinks it after the given delay; MoveOut and MoveIn slide MovingPanel to the Out or In
 * anchor over one second.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]

public class PopUpInfo
{
    [Header("PopUpInfo")]
    public GameObject PopUp;
    public string Text;
    [Header("InOutInfo")]
    public GameObject Out;
    public GameObject In;
    public GameObject MovingPanel;

    public void ScaleUp(float time)
    {
        PopUp.SetActive(true);
        LeanTween.scale(PopUp.GetComponent<RectTransform>(), Vector3.one, 1f).setEase(LeanTweenType.easeOutBounce);
        // The label is the Text component on the popup's first child.
        PopUp.transform.GetChild(0).GetComponent<Text>().text = Text;
        DeScale(time);
    }

    public void DeScale(float time)
    {
        LeanTween.scale(PopUp.GetComponent<RectTransform>(), Vector3.zero, 1f).setDelay(time);
    }

    public void MoveOut()
    {
        LeanTween.move(MovingPanel,Out.transform.position,1f);
    }

    public void MoveIn()
    {
        LeanTween.move(MovingPanel,In.transform.position, 1f);
    }

}
