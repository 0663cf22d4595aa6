/*
 * Star-rating dialog, the first step of the rating prompt. Start loads the pressed and unpressed
 * star sprites and keeps confirm disabled until a star is chosen. Each star handler stores the
 * score and fills that many stars, and five stars confirm at once. Confirm and close update the
 * saved ScoreGuideUtils state for the first or a later prompt. Confirm then opens the feedback
 * dialog under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ScoreDialogCtrl : MonoBehaviour
{
    public GameObject mScoreDialog;

    public Text mScoreTips;
    public Text mScoreTitleText;
    public Image mScoreImage1;
    public Image mScoreImage2;
    public Image mScoreImage3;
    public Image mScoreImage4;
    public Image mScoreImage5;
    public Button mConfirmBtn;

    private bool mIsFiveStar;
    private bool mOnTouch;
    private int mScoreNum;
    private Sprite pressSprite;
    private Sprite unpressSprite;

    // Use this for initialization
    void Start()
    {
        pressSprite = Resources.Load("ScoreGuide/Textures/feedback_press", typeof(Sprite)) as Sprite;
        unpressSprite = Resources.Load("ScoreGuide/Textures/feedback_unpress", typeof(Sprite)) as Sprite;
        // Confirm stays off until a star sets mScoreNum, which OnClickConfirm also checks against
        // 0.
        mConfirmBtn.interactable = false;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_0");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickImage_1()
    {
        mScoreNum = 1;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_1");
        mScoreImage1.overrideSprite = pressSprite;
        mScoreImage2.overrideSprite = unpressSprite;
        mScoreImage3.overrideSprite = unpressSprite;
        mScoreImage4.overrideSprite = unpressSprite;
        mScoreImage5.overrideSprite = unpressSprite;
        mConfirmBtn.interactable = true;
    }

    public void OnClickImage_2()
    {
        mScoreNum = 2;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_2");
        mScoreImage1.overrideSprite = pressSprite;
        mScoreImage2.overrideSprite = pressSprite;
        mScoreImage3.overrideSprite = unpressSprite;
        mScoreImage4.overrideSprite = unpressSprite;
        mScoreImage5.overrideSprite = unpressSprite;
        mConfirmBtn.interactable = true;
    }

    public void OnClickImage_3()
    {
        mScoreNum = 3;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_3");
        mScoreImage1.overrideSprite = pressSprite;
        mScoreImage2.overrideSprite = pressSprite;
        mScoreImage3.overrideSprite = pressSprite;
        mScoreImage4.overrideSprite = unpressSprite;
        mScoreImage5.overrideSprite = unpressSprite;
        mConfirmBtn.interactable = true;
    }

    public void OnClickImage_4()
    {
        mScoreNum = 4;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_4");
        mScoreImage1.overrideSprite = pressSprite;
        mScoreImage2.overrideSprite = pressSprite;
        mScoreImage3.overrideSprite = pressSprite;
        mScoreImage4.overrideSprite = pressSprite;
        mScoreImage5.overrideSprite = unpressSprite;
        mConfirmBtn.interactable = true;
    }

    public void OnClickImage_5()
    {
        mScoreNum = 5;
        mScoreTips.text = LocalizationManager.GetTranslation("Rate_5");
        mScoreImage1.overrideSprite = pressSprite;
        mScoreImage2.overrideSprite = pressSprite;
        mScoreImage3.overrideSprite = pressSprite;
        mScoreImage4.overrideSprite = pressSprite;
        mScoreImage5.overrideSprite = pressSprite;
        mConfirmBtn.interactable = true;

        // Five stars skip the confirm button.
        OnClickConfirm();
    }

    public void OnClickConfirm()
    {
        // 0 means no star has been chosen yet.
        if (mScoreNum == 0)
        {
            return;
        }
        // On the first prompt, 1 or 2 stars end all prompts, 3 or 4 move the next prompt five
        // opens later, and 5 leaves the state to the feedback dialog. On a later prompt, anything
        // under 5 ends all prompts.
        if (ScoreGuideUtils.IsFirstTime())
        {
            if (mScoreNum == 1 || mScoreNum == 2)
            {
                ScoreGuideUtils.CanShowScoreGuide = false;
            }
            else if (mScoreNum == 3 || mScoreNum == 4)
            {
                ScoreGuideUtils.NextOpenGameNum += 5;
            }
        }
        else if (ScoreGuideUtils.IsSecondTime())
        {
            if (mScoreNum != 5)
            {
                ScoreGuideUtils.CanShowScoreGuide = false;
            }
        }
        // Opened under this dialog's parent before Destroy, so it takes the same place in the UI.
        ScoreGuideUtils.ShowFeedbackDialog(gameObject.transform.parent.transform, mScoreNum);
        Destroy(gameObject);
    }

    public void OnClickClose()
    {
        // Closing without rating postpones the first prompt by five opens, for example from open 3
        // to open 8; closing a later prompt ends all prompts.
        if (ScoreGuideUtils.IsFirstTime())
        {
            ScoreGuideUtils.NextOpenGameNum += 5;
        }
        else if (ScoreGuideUtils.IsSecondTime())
        {
            ScoreGuideUtils.CanShowScoreGuide = false;
        }
        Destroy(gameObject);
    }
}
