using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wheel's reward panel: pays the prize of the last spin once, or says that gems are missing.
/// </summary>
public class SpinAwardMove : MonoBehaviour
{
    public Text _txtMessage;

    public void GetGift()
    {
        // isShowReward is set only after a spin, so the panel of ShowNotEnoughGems pays nothing.
        if (SpinWheel.isShowReward && SpinWheel._DiamondReward > 0)
        {
            UserData.AddDiamond(SpinWheel._DiamondReward);
        }
        SpinWheel.isShowReward = false;
        gameObject.SetActive(false);
    }

    public void ShowNotEnoughGems()
    {
        gameObject.SetActive(true);
        _txtMessage.text = "Not enough gems ! You need 50 gems for a spin";
    }
}
