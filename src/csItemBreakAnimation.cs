using UnityEngine;

/// <summary>
/// Cs item break animation.
/// </summary>
public class csItemBreakAnimation : MonoBehaviour
{
    /// <summary>
    /// The m item controller.
    /// </summary>
    public csItemBreakController mItemController;

    #region
    /// <summary>
    /// Animations the ing.
    /// </summary>
    public void AnimationIng(){
        // Called from animation events to forward break progress to the controller.
        mItemController.BreakIng();
    }

    /// <summary>
    /// Animations the end.
    /// </summary>
    public void AnimationEnd(){
        mItemController.BreakEnd();
    }

    /// <summary>
    /// Sound hooks called by animation events at points in the break animation.
    /// </summary>
    public void Sound_1(){
        csBGMManager.PlayEffect("Sound_0_20_close");
    }
    public void Sound_2(){
        csBGMManager.PlayEffect("Sound_0_21_Progress");
    }
    public void Sound_3(){
        csBGMManager.PlayEffect("Sound_0_03_boxopen_itemget");
    }
    #endregion
}
