/*
 * Sets up the dragon fight scene from the "Dragon" data entry "1" and handles leaving it. At
 * Start, DragonSetting gives the dragon's csEnemyBase its HP and cameras, gives
 * csEnemyDragonController its three level-scaled attacks, and attaches an HP bar. DragonDie stops
 * the dragon, sets mSceneMoveState and plays the scene-move animation. When that animation reports
 * "MoveMent" to Listener, the flag decides between loading SceneHouse and hiding the animation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class csDragonMapController : csEventReceiver
{
    public csEnemyDragonController mDragonController;

    public Camera mUiCam;
    public Camera mMainCam;

    public List<GameObject> mHeroList = new List<GameObject>();
    public Transform mHeroHpbarPanel;

    /// <summary>
    /// Listener reads this flag to choose between loading SceneHouse and only hiding
    /// mSceneMoveAnim.
    /// </summary>
    public bool mSceneMoveState;
    public Animator mSceneMoveAnim;

    private GameObject mDragonObj;

    // Use this for initialization
    private void Start()
    {
        DragonSetting();
    }

    #region Dragon셋팅
    private void DragonSetting()
    {
        GameObject obj = mDragonController.gameObject;
        mDragonObj = obj;

        // A missing key in this dictionary makes the indexer throw, and a value that is not an
        // integer makes int.Parse throw.
        Dictionary<string, string> dragonInfo = csPlayerInfoManager.GetInstance().GetXmlData("Dragon", "1");

        int atk_1 = int.Parse(dragonInfo["Atk_1"]);
        int atk_2 = int.Parse(dragonInfo["Atk_2"]);
        int atk_3 = int.Parse(dragonInfo["Atk_3"]);
        // MaxHp is used as stored, while only the attacks are scaled by level.
        int maxHp = int.Parse(dragonInfo["MaxHp"]);
        int level = int.Parse(dragonInfo["Level"]);

        atk_1 = MultiplicationInfo(atk_1, level);
        atk_2 = MultiplicationInfo(atk_2, level);
        atk_3 = MultiplicationInfo(atk_3, level);

        // The dragon object is forced to this fixed scale whatever its prefab scale is.
        obj.transform.localScale = new Vector3(0.28f, 0.28f, 1.0f);

        csEnemyBase enemyBase = obj.GetComponent<csEnemyBase>();

        enemyBase.mEnemyKey = string.Empty;
        enemyBase.mRange = 0.0f;
        enemyBase.mMaxHp = maxHp;
        enemyBase.mCurrHp = maxHp;
        // The enemy is given no key, no range and no money, and neither damage-down value reduces
        // the damage it takes.
        enemyBase.mMoney = 0;
        enemyBase.mUiCam = mUiCam;
        enemyBase.mMainCam = mMainCam;
        enemyBase.mDamageDown = 0.0f;
        enemyBase.mMagicDamageDown = 0.0f;

        csEnemyDragonController dragonController = obj.GetComponent<csEnemyDragonController>();

        dragonController.mAtk_1 = atk_1;
        dragonController.mAtk_2 = atk_2;
        dragonController.mAtk_3 = atk_3;

        GameObject dragonHpBar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/EnemyHpBar", string.Empty);

        // The bar is parented under the HP bar panel, and its scale is reset to 1 so it keeps the
        // intended size there.
        dragonHpBar.transform.parent = mHeroHpbarPanel;
        dragonHpBar.transform.localScale = new Vector3(1f, 1f, 1f);
        dragonHpBar.GetComponent<csHeroProgressBarController>().target = enemyBase.mHpBarPos.transform;
        dragonHpBar.GetComponent<csHeroProgressBarController>().gameCamera = mMainCam;
        dragonHpBar.GetComponent<csHeroProgressBarController>().uiCamera = mUiCam;

        enemyBase.mHpBar = dragonHpBar.GetComponent<csHeroProgressBarController>();
    }

    /// <summary>
    /// Returns _value plus the rounded-up product of _value and _add. For example, an attack of 10
    /// at level 2 gives 10 + ceil(20) = 30, and at level 0 it stays 10.
    /// </summary>
    private int MultiplicationInfo(int _value, float _add)
    {
        float value = _value * _add;
        value = Mathf.Ceil(value);
        _value += (int)value;

        return _value;
    }
    #endregion

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MoveMent")
        {
            // The flag is set only by DragonDie, so a "MoveMent" event before the dragon dies just
            // hides the animation object.
            if (mSceneMoveState)
            {
                SceneManager.LoadScene("SceneHouse");
            }
            else
            {
                mSceneMoveAnim.gameObject.SetActive(false);
            }
        }
    }


    public void DragonDie()
    {
        Dictionary<string, string> info = csPlayerInfoManager.GetInstance().GetXmlData("Dragon", "1");
        int boxPer = int.Parse(info["BoxPer"]);

        // The fight is over: back to the house through the scene move ("MoveMent").
        mDragonController.mIsPlay = false;
        // The flag must be set before the animation is triggered, so that its "MoveMent" event
        // sends Listener to SceneHouse.
        mSceneMoveState = true;
        mSceneMoveAnim.gameObject.SetActive(true);
        mSceneMoveAnim.SetTrigger("On");
    }
}
