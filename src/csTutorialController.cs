using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class csTutorialController : csEventReceiver
{
    public csMainGameController mMainController;
    public csHeroBuyController mHeroBuyController;

    public UILabel mMentLabel;

    public GameObject mBaseObj;
    public GameObject mAdviceObj;

    public GameObject mGuideArrow;

    /// <summary>
    /// Assigned when AdviceEnd or ButtonActionAdviceSuccess creates the guide panel. It is used by
    /// the SkillAnimationEnd and EnemyDie tags and by the closing actions of stages 2 to 4.
    /// </summary>
    private csTutorialAnimationController mAnimationController;

    /// <summary>
    /// Maps each stage key "Tutorial_N" to that stage's lines; filled once in Awake.
    /// </summary>
    private Dictionary<string, List<string>> mToturialMent = new Dictionary<string, List<string>>();

    /// <summary>
    /// Index of the next line within the current stage; it is reset to 0 on every stage change.
    /// </summary>
    private int mMentListIndex;
    private int mMentIndex;

    private string mMentString = string.Empty;

    /// <summary>
    /// Key of the current stage; empty until the TutorialStart tag arrives.
    /// </summary>
    private string mCurrentIndex = string.Empty;

    /// <summary>
    /// True when a line has fully appeared and the next tap should advance. False while a line is
    /// typing or after a stage change.
    /// </summary>
    private bool mMentState = false;
	
    private void Awake()
    {
        if (mToturialMent.Count == 0)
        {
            // An empty language defaults to "kr"; an unrecognized code leaves every line empty.
            string _player = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (_player == string.Empty)
            {
                _player = "kr";
            }

            XmlDocument _xmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName("Tutoment");
            XmlNode _xmlDNode = _xmlDoc.DocumentElement;

            if (_xmlDNode.HasChildNodes)
            {
                XmlNodeList _xmlNodeList = _xmlDNode.ChildNodes;

                List<string> _tempList = new List<string>();
                // _num tracks the stage being collected, so rows must be grouped by stage number.
                // For example, rows 1,1,2 give Tutorial_1 two lines and Tutorial_2 one. A number
                // that reappears later makes Dictionary.Add throw, and if the first row is not
                // stage 1, an empty list is stored as Tutorial_1.
                int _num = 1;
                for (int i = 0; i < _xmlNodeList.Count; ++i)
                {
                    XmlNode _xmlNode = _xmlNodeList[i];

                    // Column order: stage tag, then kr, en, jp and ch text.
                    string _tag = _xmlNode.ChildNodes[0].InnerXml;
                    string _ko = _xmlNode.ChildNodes[1].InnerXml;
                    string _en = _xmlNode.ChildNodes[2].InnerXml;
                    string _jp = _xmlNode.ChildNodes[3].InnerXml;
                    string _ch = _xmlNode.ChildNodes[4].InnerXml;

                    int _currentNum = int.Parse(_tag.Replace("Tutorial_", string.Empty));

                    if (_num != _currentNum)
                    {
                        mToturialMent.Add("Tutorial_" + _num.ToString(), _tempList);
                        _num = _currentNum;
                        _tempList = new List<string>();
                    }

                    string _temp = string.Empty;

                    if (_player == "kr")
                    {
                        _temp = _ko;
                    }
                    else if (_player == "en")
                    {
                        _temp = _en;
                    }
                    else if (_player == "jp")
                    {
                        _temp = _jp;
                    }
                    else if (_player == "ch")
                    {
                        _temp = _ch;
                    }

                    // Literal \n and \t sequences from the XML become a line break and a tab.
                    _temp = _temp.Replace("\\n", "\n");
                    _temp = _temp.Replace("\\t", "\t");
                    _tempList.Add(_temp);

                    // Only the final row stores the last group, since no later number change will
                    // store it.
                    if (i + 1 == _xmlNodeList.Count)
                    {
                        mToturialMent.Add("Tutorial_" + _num.ToString(), _tempList);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Most animation and step tags clear the label, mark the line unfinished and schedule
    /// MentSetting. The ItemTapClick, HeroTapClick, HeroBuyPopup, HeroBuySuccess, TutorialMapTap
    /// and TutorialGoTown tags only move the guide arrow to a target object and pass that step's
    /// name to FindHeirachyTransform.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "TutorialStart")
        {
            mCurrentIndex = "Tutorial_1";
            MentSetting();
        }
        else if (_tag == "HeroAnimationEnd")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "MoveAnimationEnd")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "AttackAnimationEnd")
        {
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "SkillAnimationEnd")
        {
            // Leaves only the third enemy visible, then fires a sword-skill prefab from just right
            // of the hero (x+0.20, y 0) toward (1.8, 0, 0). The prefab gets attack 9999 and this
            // controller as its tutorial listener.
            mAnimationController.mEnemy_1.SetActive(false);
            mAnimationController.mEnemy_2.SetActive(false);
            mAnimationController.mEnemy_3.SetActive(true);

            GameObject _clone = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"skill/Skill_Sword01", string.Empty);

            Vector3 _enemy2 = Vector3.zero;

            Vector3 _hero = mAnimationController.mHeroObj.transform.position;
            _hero.y = 0.0f;
            _hero.x += 0.20f;


            _enemy2.x = 1.8f;

            _clone.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            _clone.transform.position = _hero;

            csHeroSwordAuraController _heroSwordAuraController = _clone.GetComponent<csHeroSwordAuraController>();
            _heroSwordAuraController.mHeroObj = null;
            _heroSwordAuraController.mTargetPos = _enemy2;
            _heroSwordAuraController.mAtt = 9999;
            _heroSwordAuraController.mTutorialListener = this;
            _heroSwordAuraController.mIsPlay = true;
        }
        else if (_tag == "EnemyDie")
        {
            // Text resumes after 0.5 s and the chest button appears at 0.7 s, while the guide
            // panel is destroyed. The closing actions of stages 5 to 8 do not use
            // mAnimationController.
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.5f);
            Invoke("CreateBox", 0.7f);
            Destroy(mAnimationController.gameObject);
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_1");
        }
        else if (_tag == "BoxGet")
        {
            mGuideArrow.SetActive(false);
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "ItemTapClick")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_3_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_3");
        }
        else if (_tag == "BoxOpenClear")
        {
            mGuideArrow.SetActive(false);
            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "HeroTapClick")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_5_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_5");
        }
        else if (_tag == "HeroBuyPopup")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mHeroBuyController.mTutorial_6_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_6");
        }
        else if (_tag == "HeroBuySuccess")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mHeroBuyController.mTutorial_7_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_7");
        }
        else if (_tag == "TutorialMapTap")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_8_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_8");
        }
        else if (_tag == "TutorialGoTown")
        {
            mGuideArrow.SetActive(true);
            mGuideArrow.transform.position = mMainController.mTutorial_9_Obj.transform.position;
            mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_9");
        }

        else if (_tag == "TutorialEnd")
        {
            // The guide arrow is destroyed before stage 8's lines start; stage 8's closing action
            // does not use it.
            Destroy(mGuideArrow);

            mMentState = false;
            mMentLabel.text = string.Empty;
            Invoke("MentSetting", 0.0f);
        }
        else if (_tag == "AdviceEnd")
        {
            // Same steps as ButtonActionAdviceSuccess: swaps the advice panel for the guide panel,
            // links its animation controller back here and selects stage 2 without showing a line.
            Destroy(mAdviceObj);

            GameObject _guideObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"ui/GuidePanel");
            _guideObj.transform.parent = mMainController.mAnchor_Center;
            _guideObj.transform.localScale = new Vector3(1, 1, 1);
            _guideObj.transform.localPosition = new Vector3(0, -10, 0);

            mAnimationController = _guideObj.GetComponent<csTutorialAnimationController>();
            mAnimationController.mController = this;

            mCurrentIndex = "Tutorial_2";
            mMentListIndex = 0;
        }
    }

    /// <summary>
    /// Spawns a tutorial chest button under the chest anchor at local x 397, wired to this
    /// controller and the main controller. A new guide arrow is placed over the button and replaces
    /// mGuideArrow.
    /// </summary>
    private void CreateBox()
    {
        csBGMManager.PlayEffect("Sound_0_12_box_drop");
        GameObject _chestBuytonObject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"ui/ChestButton");
        _chestBuytonObject.transform.parent = mMainController.mChestAnchor;
        _chestBuytonObject.transform.localScale = new Vector3(1, 1, 1);
        Vector3 _vec3 = new Vector3(397, 0, 0);
        _chestBuytonObject.transform.localPosition = _vec3;

        string _chestKind = "B";
        _chestBuytonObject.GetComponent<csChestButtonSetting>().mTutorial = true;
        _chestBuytonObject.GetComponent<csChestButtonSetting>().mListener = this;
        _chestBuytonObject.GetComponent<csChestButtonSetting>().SettingImage(_chestKind, 0, "연습용");
        _chestBuytonObject.GetComponent<csChestButtonSetting>().mMainController = mMainController;

        mGuideArrow = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"ui/Guide_Arrow", string.Empty);
        mGuideArrow.transform.parent = mMainController.mAnchor_Center;
        mGuideArrow.transform.localScale = new Vector3(1, 1, 1);
        mGuideArrow.transform.position = _chestBuytonObject.transform.position;
    }

    /// <summary>
    /// On a finished line, schedules MentSetting for the next line or the stage's closing action.
    /// While typing, cancels the pending ShowMent, shows the whole line at once and advances
    /// exactly as ShowMent's last step would.
    /// </summary>
    public void ButtonActionEnter()
    {
        if (mMentState)
        {
            mMentState = false;
            Invoke("MentSetting", 0.0f);
        }
        else
        {
            CancelInvoke("ShowMent");
            mMentLabel.text = mMentString;
            mMentIndex = 0;
            mMentString = string.Empty;
            ++mMentListIndex;
            mMentState = true;
        }
    }
    
    /// <summary>
    /// Makes the text base visible, then types line mMentListIndex of the current stage or runs the
    /// stage's closing action. mCurrentIndex must be a loaded key, or the dictionary indexer
    /// throws.
    /// </summary>
    private void MentSetting()
    {
        if (!mBaseObj.activeSelf)
        {
            mBaseObj.SetActive(true);
        }

        if (mToturialMent[mCurrentIndex].Count > mMentListIndex)
        {
            mMentString = mToturialMent[mCurrentIndex][mMentListIndex];
            mMentLabel.text = string.Empty;
            ShowMent();
        }
        else
        {
            // Stage 1 ends by hiding the text and opening the advice panel on the UI camera, with
            // the panel's button wired to this controller.
            if (mCurrentIndex == "Tutorial_1")
            {
                mBaseObj.SetActive(false);

                mAdviceObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"ui/TutoPanel");
                mAdviceObj.transform.parent = mMainController.mUiCameraTransform;
                mAdviceObj.transform.localScale = new Vector3(1, 1, 1);
                mAdviceObj.transform.position = Vector3.zero;

                mAdviceObj.GetComponent<csTutoAdvice>().mButton.mListener = this;
            }
            else if (mCurrentIndex == "Tutorial_2")
            {
                // Stages 2 to 4 each hide the text, fire the guide panel's Move, Enemy or Skill
                // trigger and select the next stage.
                mBaseObj.SetActive(false);

                mAnimationController.mAnimator.SetTrigger("Move");

                mCurrentIndex = "Tutorial_3";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_3")
            {
                mBaseObj.SetActive(false);

                mAnimationController.mAnimator.SetTrigger("Enemy");

                mCurrentIndex = "Tutorial_4";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_4")
            {
                mBaseObj.SetActive(false);

                mAnimationController.mAnimator.SetTrigger("Skill");

                mCurrentIndex = "Tutorial_5";
                mMentListIndex = 0;
            }
            else if (mCurrentIndex == "Tutorial_5")
            {
                // Stage 5 ends by granting 10 gems and refreshing the displayed currency.
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_1");

                mBaseObj.SetActive(false);

                mCurrentIndex = "Tutorial_6";
                mMentListIndex = 0;

                csCashItemInfoManager.GetInstance().AddItemCount("CurrentGem", "10", false);
                mMainController.RefreshCharge();
            }
            else if (mCurrentIndex == "Tutorial_6")
            {
                // Stages 6 and 7 end by pointing the arrow at their next UI target.
                mBaseObj.SetActive(false);

                mCurrentIndex = "Tutorial_7";
                mMentListIndex = 0;

                mGuideArrow.SetActive(true);
                mGuideArrow.transform.position = mMainController.mTutorial_2_Obj.transform.position;
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_2");
            }
            else if (mCurrentIndex == "Tutorial_7")
            {
                mBaseObj.SetActive(false);

                mCurrentIndex = "Tutorial_8";
                mMentListIndex = 0;

                mGuideArrow.SetActive(true);
                mGuideArrow.transform.position = mMainController.mTutorial_4_Obj.transform.position;
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, false, "Tutorial_4");
            }
            else if (mCurrentIndex == "Tutorial_8")
            {
                // Final stage: sets "TutorialSate" to "Y", the key the story scene checks, opens
                // the event popup, starts enemy and ore setup and removes this controller.
                mMainController.FindHeirachyTransform(mMainController.mUiRoot, true, string.Empty);

                csPlayerSecure.GetInstance().SetString("TutorialSate", "Y");

                mMainController.ButtonActionEventPopup();
                mMainController.mEnemyCreateController.CreateEnemySetting();
                mMainController.mEnemyCreateController.CreateOreSetting();

                // Destroy takes effect after the current frame, so the dove setup below still
                // runs.
                Destroy(gameObject);

                Debug.Log("끄읏");

                // The dove timer starts now. The current time and a create value of 1 are saved
                // under their "Time_" keys and copied into the timer singleton before
                // WhiteDoveCreateSetting runs.
                int _currentTime = csTimerCheckedUtill.GetInstance().GetTime();

                csPlayerSecure.GetInstance().SetString("DoveStartServerTime", "Time_" + _currentTime.ToString());
                csPlayerSecure.GetInstance().SetString("DoevCreateTime", "Time_1");
                csTimerCheckedUtill.GetInstance().mDoveCreateTime = 1;
                csTimerCheckedUtill.GetInstance().mDoveStartTime = _currentTime;

                mMainController.mWhiteDoveState = true;
                mMainController.WhiteDoveCreateSetting();
            }
        }
    }

    /// <summary>
    /// Appends one character per call and reschedules itself every 0.05 s. After the last character
    /// it advances the line index and sets mMentState, so the next ButtonActionEnter moves on.
    /// </summary>
    private void ShowMent()
    {
        char _temp = mMentString[mMentIndex];
        mMentLabel.text += _temp;

        ++mMentIndex;
        if (mMentString.Length > mMentIndex)
        {
            Invoke("ShowMent", 0.05f);
        }
        else
        {
            mMentIndex = 0;
            mMentString = string.Empty;
            ++mMentListIndex;
            mMentState = true;
        }
    }

    /// <summary>
    /// Same setup as the AdviceEnd tag: it leaves stage 2 selected but does not start its text.
    /// </summary>
    public void ButtonActionAdviceSuccess()
    {
        Destroy(mAdviceObj);

        GameObject _guideObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"ui/GuidePanel");
        _guideObj.transform.parent = mMainController.mAnchor_Center;
        _guideObj.transform.localScale = new Vector3(1, 1, 1);
        _guideObj.transform.localPosition = new Vector3(0, -10, 0);

        mAnimationController = _guideObj.GetComponent<csTutorialAnimationController>();
        mAnimationController.mController = this;

        mCurrentIndex = "Tutorial_2";
        mMentListIndex = 0;
    }
}
