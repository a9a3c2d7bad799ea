/*
 * Plays a story cutscene. Start applies the saved audio setting and loads the current act's rows
 * from an XML table. The act's first row sets the act title, background, portrait and speaker
 * name, and every row queues a talk side and a localized line. Unless the tutorial flag is "Y",
 * comic-book pages are stepped through by the ComicBook_1 to ComicBook_8 tags before the black
 * cover is triggered "On"; otherwise it is triggered at once. The first BlackCover tag starts the
 * dialogue: MentSetting sizes and opens a talk box, and ShowMent types the line one character per
 * Invoke, each finished line scheduling the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class csStorySceneController : csEventReceiver
{
    /// <summary>
    /// Comic-book pages, indexed 0 to 4 by the Listener. Each odd ComicBook tag hides one page and
    /// shows the next, and ComicBook_8 hides the last page and hands over to the black cover.
    /// </summary>
    public List<GameObject> mComicBookObj = new List<GameObject>();
    /// <summary>
    /// Animators fired with "Show" by ComicBook_2, ComicBook_4 and ComicBook_6, at indexes 0 to 2.
    /// </summary>
    public List<Animator> mComicBookAnim = new List<Animator>();
    public csMessagePopup mMessagePopup;
    public Animator mBlackCoverAnim;
    public SpriteRenderer mRightSprite;

    public UILabel mActNameLabel;
    public UILabel mCharacterNameLabel;

    public Animator mTalkBoxAnim_Left;
    public Animator mTalkBoxAnim_Right;

    public GameObject mArrowLeftObj;
    public GameObject mArrowRightObj;
    public UISprite mLeftTalkBox;
    public UISprite mRightTalkBox;

    public UILabel mLeftTalkLabel;
    public UILabel mRightTalkLabel;

    public GameObject mLoadingObj;

    /// <summary>
    /// Index into both mMentContainer and mTalkType of the line being shown. It advances only after
    /// a line has finished typing.
    /// </summary>
    private int mMentListIndex;
    /// <summary>
    /// Position in mTempMent of the next character for ShowMent to append. It is reset to 0 when a
    /// line ends.
    /// </summary>
    private int mMentIndex;

    /// <summary>
    /// Line texts for the current act in table order. The list runs parallel to mTalkType, so both
    /// lists share one index.
    /// </summary>
    private List<string> mMentContainer = new List<string>();
    /// <summary>
    /// Talk side for each line. "Right" uses the right box, and any other value uses the left box.
    /// </summary>
    private List<string> mTalkType = new List<string>();

    /// <summary>
    /// Line currently being typed. While it is non-empty, MentSetting does nothing until ShowMent
    /// clears it.
    /// </summary>
    private string mTempMent = string.Empty;
    /// <summary>
    /// Side of the previous line. It is compared with the next line's side to decide whether to
    /// reuse the same box or swap boxes.
    /// </summary>
    private string mCurrentDirection = string.Empty;

    /// <summary>
    /// Set by the first matching XML row, so the act title, background, portrait and name come from
    /// that row only.
    /// </summary>
    private bool mSetting = false;
    /// <summary>
    /// Guards MoveMap so the battle scene load starts only once.
    /// </summary>
    private bool mIsLoad = false;
    /// <summary>
    /// True until the first BlackCover tag arrives. It picks between starting the dialogue and
    /// running the end-of-scene branch.
    /// </summary>
    private bool mIsPlay = true;

    private string mLanguage = string.Empty;

    private void Start()
    {
        #region AudioOption

        // An empty saved value counts as "Y", so audio is on by default, and that default is then
        // stored below. Any other value mutes both the BGM and Sound categories.
        string _audioOption = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
        if (_audioOption == "Y" || _audioOption == string.Empty)
        {
            AudioController.SetCategoryVolume("BGM", 1.0f);
            AudioController.SetCategoryVolume("Sound", 1.0f);
        }
        else
        {
            AudioController.SetCategoryVolume("BGM", 0.0f);
            AudioController.SetCategoryVolume("Sound", 0.0f);
        }

        if (_audioOption == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("BGM_AudioOption", "Y");
        }

        #endregion

        csBGMManager.PlayBGM("BGM_Morning_Walk");

        // The value is stored as "Number_N"; stripping the prefix leaves N. An empty value falls
        // back to act 1, and int.Parse throws if something non-numeric remains.
        string _num = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
        _num = _num.Replace("Number_", string.Empty);
        if (_num == string.Empty)
        {
            _num = "1";
        }

        int _currentNum = int.Parse(_num);

        string _xmlFile = "story_ment_table";
        XmlDocument _xmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(_xmlFile);
        XmlNode _xmlDNode = _xmlDoc.DocumentElement;
        if (_xmlDNode.HasChildNodes)
        {
            // The language code selects the text columns below; an empty value defaults to "kr".
            mLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if (mLanguage == string.Empty)
            {
                mLanguage = "kr";
            }

            XmlNodeList _xmlNodeList = _xmlDNode.ChildNodes;
            for (int i = 0; i < _xmlNodeList.Count; ++i)
            {
                XmlNode _xmlNode = _xmlNodeList[i];
                string _actNum = string.Empty;
                // The first child holds the act number. Matching relies on rows sorted by act,
                // because the loop stops at the first row with a higher number.
                _actNum = _xmlNode.ChildNodes[0].InnerXml;
                int _checkActNum = int.Parse(_actNum);

                if (_currentNum == _checkActNum)
                {
                    // Only the first matching row configures the scene header. Child 1 is used for
                    // "kr" and child 2 for every other language (act title), child 3 names the
                    // background prefab, child 4 the portrait sprite, and children 5/6 give the
                    // speaker name.
                    if (!mSetting)
                    {
                        mSetting = true;

                        if (mLanguage == "kr")
                        {
                            mActNameLabel.text = _xmlNode.ChildNodes[1].InnerXml;
                        }
                        else
                        {
                            mActNameLabel.text = _xmlNode.ChildNodes[2].InnerXml;
                        }

                        GameObject _bgObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(@"bg/" + _xmlNode.ChildNodes[3].InnerXml, string.Empty);
                        _bgObj.transform.position = new Vector3(0, -0.3f, 0);

                        // The portrait folder is chosen by the first underscore-separated part of
                        // the name. "chara_03" splits to "chara" and loads from the character
                        // folder, as does "king"; any other prefix loads from the enemy folder.
                        string[] _tempStr = _xmlNode.ChildNodes[4].InnerXml.Split('_');
                        if (_tempStr[0] == "chara" || _tempStr[0] == "king")
                        {
                            mRightSprite.sprite = Resources.Load(@"images/HeroImage/Character/CharacterImage/" + _xmlNode.ChildNodes[4].InnerXml, typeof(Sprite)) as Sprite;
                        }
                        else
                        {
                            mRightSprite.sprite = Resources.Load(@"images/HeroImage/Enemy/" + _xmlNode.ChildNodes[4].InnerXml, typeof(Sprite)) as Sprite;
                        }

                        if (mLanguage == "kr")
                        {
                            mCharacterNameLabel.text = _xmlNode.ChildNodes[5].InnerXml;
                        }
                        else
                        {
                            mCharacterNameLabel.text = _xmlNode.ChildNodes[6].InnerXml;
                        }
                    }

                    // Every matching row adds a side and a text together, which keeps the two
                    // lists aligned.
                    mTalkType.Add(_xmlNode.ChildNodes[7].InnerXml);

                    // Text column by language: 11 for kr, 12 for en, 13 for jp and 14 for ch. An
                    // unrecognized code keeps 11.
                    int _check = 11;
                    if (mLanguage == "kr")
                    {
                        _check = 11;
                    }
                    else if (mLanguage == "en")
                    {
                        _check = 12;
                    }
                    else if (mLanguage == "jp")
                    {
                        _check = 13;
                    }
                    else if (mLanguage == "ch")
                    {
                        _check = 14;
                    }

                    string _tempStr2 = _xmlNode.ChildNodes[_check].InnerXml;
                    // Turns literal backslash-n sequences from the XML into real line breaks.
                    // MentSetting later splits on these to size the box.
                    _tempStr2 = _tempStr2.Replace("\\n", "\n");
                    mMentContainer.Add(_tempStr2);
                }
                else if (_checkActNum > _currentNum)
                {
                    break;
                }
            }
        }

        // Both labels start empty because ShowMent appends to them one character at a time.
        mLeftTalkLabel.text = string.Empty;
        mRightTalkLabel.text = string.Empty;

        // The key "TutorialSate" must match the one csTutorialController sets to "Y" when its
        // final stage ends.
        string _tutorialSate = csPlayerSecure.GetInstance().GetString("TutorialSate");
        if (_tutorialSate != "Y")
        {
            mComicBookObj[0].SetActive(true);
        }
        else
        {
            mBlackCoverAnim.SetTrigger("On");
        }
    }

    /// <summary>
    /// Dispatches tags from scene objects, and unknown tags are ignored. The ComicBook tags assume
    /// at least five pages and three animators are assigned; otherwise the list indexers throw.
    /// </summary>
    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MoveMap")
        {
            if (!mIsLoad)
            {
                mIsLoad = true;
                StartCoroutine("LoadBattleScene");
            }
        }
        else if (_tag == "BlackCover")
        {
            if (mIsPlay)
            {
                mIsPlay = false;
                MentSetting();
            }
            else
            {
                mLoadingObj.SetActive(true);

                string _num = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
                _num = _num.Replace("Number_", string.Empty);

                // Act 1 writes nothing. For example, StorySceneNumber "Number_3" and MapNumber
                // "Number_2" give AgoMapNumber "Number_1", MapState_1 "Wait", MapState_2 "Battle",
                // MapNumber "Number_3" and StageNumber "Number_1". If both indexes are equal,
                // "Battle" wins because it is written last.
                if (_num != "1")
                {
                    int _temp = int.Parse(_num);
                    --_temp;

                    string _num2 = csPlayerSecure.GetInstance().GetString("MapNumber");
                    _num2 = _num2.Replace("Number_", string.Empty);
                    int _temp2 = int.Parse(_num2);
                    --_temp2;

                    csPlayerSecure.GetInstance().SetString("AgoMapNumber", "Number_" + _temp2.ToString());
                    csPlayerSecure.GetInstance().SetString("MapState_" + _temp2.ToString(), "Wait");

                    csPlayerSecure.GetInstance().SetString("MapState_" + _temp.ToString(), "Battle");
                    csPlayerSecure.GetInstance().SetString("MapNumber", "Number_" + _num);
                    csPlayerSecure.GetInstance().SetString("StageNumber", "Number_1");
                }
            }
        }
        else if (_tag == "ComicBook_1")
        {
            // Odd tags advance the pages (0→1, 1→2, 2→3, 3→4), and even tags play the current
            // page's Show animation.
            mComicBookObj[0].SetActive(false);
            mComicBookObj[1].SetActive(true);
        }
        else if (_tag == "ComicBook_2")
        {
            mComicBookAnim[0].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_3")
        {
            mComicBookObj[1].SetActive(false);
            mComicBookObj[2].SetActive(true);
        }
        else if (_tag == "ComicBook_4")
        {
            mComicBookAnim[1].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_5")
        {
            mComicBookObj[2].SetActive(false);
            mComicBookObj[3].SetActive(true);
        }
        else if (_tag == "ComicBook_6")
        {
            mComicBookAnim[2].SetTrigger("Show");
        }
        else if (_tag == "ComicBook_7")
        {
            mComicBookObj[3].SetActive(false);
            mComicBookObj[4].SetActive(true);
        }
        else if (_tag == "ComicBook_8")
        {
            // The last page closes and the black cover comes on, which is where the non-comic path
            // in Start arrives directly.
            mComicBookObj[4].SetActive(false);
            mBlackCoverAnim.SetTrigger("On");
        }
    }

    /// <summary>
    /// Returns at once while a line is still typing. Otherwise it opens or swaps the talk box for
    /// the line's side, sizes the box from the text and starts ShowMent. When no lines remain, it
    /// triggers the black cover "Off".
    /// </summary>
    private void MentSetting()
    {
        if (mTempMent == string.Empty)
        {
            if (mMentListIndex < mMentContainer.Count)
            {
                if (mMentListIndex != 0)
                {
                    // On the same side, the code clears that box's label and replays Show on it.
                    // On a different side, it clears the new side's label, hides the old box and
                    // shows the new one. The arrows mark which side is speaking.
                    if (mCurrentDirection == mTalkType[mMentListIndex])
                    {
                        if (mCurrentDirection == "Right")
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);
                            if (!mTalkBoxAnim_Right.gameObject.activeSelf)
                            {
                                mTalkBoxAnim_Right.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Show");
                        }
                        else
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if (!mTalkBoxAnim_Left.gameObject.activeSelf)
                            {
                                mTalkBoxAnim_Left.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Left.SetTrigger("Show");
                        }
                    }
                    else
                    {
                        if (mCurrentDirection == "Right")
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if (!mTalkBoxAnim_Left.gameObject.activeSelf)
                            {
                                mTalkBoxAnim_Left.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Hide");
                            mTalkBoxAnim_Left.SetTrigger("Show");
                        }
                        else
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);
                            if (!mTalkBoxAnim_Right.gameObject.activeSelf)
                            {
                                mTalkBoxAnim_Right.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Show");
                            mTalkBoxAnim_Left.SetTrigger("Hide");
                        }
                    }
                }
                else
                {
                    if (mTalkType[mMentListIndex] == "Right")
                    {
                        mTalkBoxAnim_Right.gameObject.SetActive(true);
                    }
                    else
                    {
                        mTalkBoxAnim_Left.gameObject.SetActive(true);
                    }
                }

                // Set before sizing, so that ShowMent and the early return above see the new line.
                mTempMent = mMentContainer[mMentListIndex];
                mCurrentDirection = mTalkType[mMentListIndex];

                // With one line, the width base is that line's length and word count. With several
                // lines, each pass overwrites the values with the longer of lines i and i+1, so
                // the last pair decides.
                string[] _check = mTempMent.Split('\n');
                int _count = 0;
                int _count2 = 0;
                if (_check.Length > 1)
                {
                    for (int i=0; i<_check.Length-1; ++i)
                    {
                        if (_check[i].Length > _check[i + 1].Length)
                        {
                            _count = _check[i].Length;
                            _count2 = _check[i].Split(' ').Length;
                        }
                        else
                        {
                            _count = _check[i + 1].Length;
                            _count2 = _check[i + 1].Split(' ').Length;
                        }
                    }
                }
                else
                {
                    _count = _check[0].Length;
                    _count2 = _check[0].Split(' ').Length;

                }

                // Example, single line "Hello there" (11 chars, 2 words): 11-1=10, then 10-2/2=9,
                // halved for "en" to 4, giving width 65+(4-1)*25=140; in "kr" it stays 9, giving
                // 65+8*25=265. Height is 50, 85 or 120 for one, two or three lines, and more lines
                // keep 50.
                --_count;
                _count2 /= 2;
                _count -= _count2;

                if (mLanguage == "en")
                {
                    _count /= 2;
                }

                int _width = 65;
                int _height = 50;
                _width = _width + (_count - 1) * 25;

                if (_check.Length == 2)
                {
                    _height = 85;
                }
                else if (_check.Length == 3)
                {
                    _height = 120;
                }

                if (mCurrentDirection == "Right")
                {
                    mRightTalkBox.width = _width;
                    mRightTalkBox.height = _height;
                }
                else
                {
                    mLeftTalkBox.width = _width;
                    mLeftTalkBox.height = _height;
                }

                ShowMent();
            }
            else
            {
                // Also reached immediately when the act had no matching rows, since the count is
                // then 0.
                Debug.Log("끄읏");

                mBlackCoverAnim.SetTrigger("Off");
            }
        }
    }

    /// <summary>
    /// Loads SceneBattle asynchronously, yielding once per frame until the operation reports done.
    /// </summary>
    private IEnumerator LoadBattleScene()
    {
        AsyncOperation async = Application.LoadLevelAsync("SceneBattle");

        while (!async.isDone)
        {
            yield return true;
        }
    }

    /// <summary>
    /// Appends one character per call with a text sound and reschedules itself every 0.05 s, so a
    /// 20-character line takes about a second. At the end it resets the cursor and clears mTempMent
    /// so MentSetting can proceed. It then advances the line index and calls MentSetting after 1 s.
    /// </summary>
    private void ShowMent()
    {
        csBGMManager.PlayEffect("Sound_0_16_text");
        char _temp = mTempMent[mMentIndex];
        if (mCurrentDirection == "Right")
        {
            mRightTalkLabel.text += _temp;
        }
        else
        {
            mLeftTalkLabel.text += _temp;
        }

        ++mMentIndex;
        if (mTempMent.Length > mMentIndex)
        {
            Invoke("ShowMent", 0.05f);
        }
        else
        {
            mMentIndex = 0;
            mTempMent = string.Empty;
            ++mMentListIndex;
            Invoke("MentSetting", 1.0f);
        }
    }

    /// <summary>
    /// Pending ShowMent and MentSetting invokes are cancelled before the popup opens, which halts
    /// the dialogue mid-line. This method does not reschedule them.
    /// </summary>
    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag, string _buttonMsg)
    {
        if (IsInvoking("ShowMent"))
        {
            CancelInvoke("ShowMent");
        }

        if (IsInvoking("MentSetting"))
        {
            CancelInvoke("MentSetting");
        }

        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }
}
