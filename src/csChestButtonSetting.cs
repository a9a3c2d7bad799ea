/*
 * Runs a reward chest button. On Start it plays the Map animation and counts down a timer label
 * once per second. Outside tutorials, when the count runs out it hides the timer and plays
 * Disable. A Disable tag sent to Listener destroys the chest. SettingImage picks the chest sprites
 * from its class, and a tap asks mMainController.BoxGet to collect the chest.
 */
using System.Collections.Generic;
using UnityEngine;



public class csChestButtonSetting : csEventReceiver {
    public UISprite mBoxTop;
    public UISprite mBoxBottom;
    public csMainGameController mMainController;
    public Animator mAnim;
    public bool mTutorial;
    public csEventReceiver mListener;
    public UILabel mTimeLabel;
    public GameObject mTimeBox;


    private int mMapNumber;
    private bool mIsGet;
    private string mClass = string.Empty;
    private string mMapName = string.Empty;
    private int mTime = 10;
    private bool mTouch = true;

    void Start()
    {
        mAnim.SetTrigger("Map");
        TimeSetting();
    }

    void TimeSetting()
    {
        // The label shows 10 down to 1; the call ten seconds after Start finds mTime at 0 and ends
        // the countdown.
        if(mTime > 0)
        {
            mTimeLabel.text = mTime.ToString();
            mTime--;
            Invoke("TimeSetting", 1.0f);

        }
        else
        {
            // In a tutorial only the countdown stops; the timer box and animation stay.
            if (!this.mTutorial)
            {
                this.mTimeBox.SetActive(false);
                this.mAnim.SetTrigger("Disable");
            }
        }
    }
	public override void Listener( string _tag = "", Dictionary< string, string> _info=null, Transform _transform=null )
	{
		if( _tag == "Disable" )
		{
            BoxDestroy();
        }
	}
	
	void BoxDisable()
    {
        Destroy(gameObject);
    }
	void BoxDestroy()
	{
        Destroy(gameObject);
    }

    public void SettingImage(string _class, int _map, string _mapname)
    {
        mClass = _class;
        mMapNumber = _map;
        mMapName = _mapname;
        
		// Lower classes use sprites one letter down (C gets box_D, S gets box_A). W, X and XX use
		// their own sprites, Y reuses W's, and any other class keeps the current sprites.
		if(_class == "C"){
			    mBoxTop.spriteName = "box_D_2";
                mBoxBottom.spriteName = "box_D_1";
		}
		else if(_class == "B"){
			  	mBoxTop.spriteName = "box_C_2";
                mBoxBottom.spriteName = "box_C_1";
		}
		else if(_class == "A"){
			    mBoxTop.spriteName = "box_B_2";
                mBoxBottom.spriteName = "box_B_1";
		}
		else if(_class == "S"){
			  	mBoxTop.spriteName = "box_A_2";
              	mBoxBottom.spriteName = "box_A_1";
		}
		else if(_class == "SS"){
			   	mBoxTop.spriteName = "box_S_2";
                mBoxBottom.spriteName = "box_S_1";
		}
		else if(_class == "W"){
			  	mBoxTop.spriteName = "box_W_2";
              	mBoxBottom.spriteName = "box_W_1";
		}
		else if(_class == "X"){
			  	mBoxTop.spriteName = "box_X_2";
              	mBoxBottom.spriteName = "box_X_1";
		}
		else if(_class == "XX"){
			  	mBoxTop.spriteName = "box_XX_2";
              	mBoxBottom.spriteName = "box_XX_1";
		}
		else if(_class == "Y"){
			  	mBoxTop.spriteName = "box_W_2";
              	mBoxBottom.spriteName = "box_W_1";
		}
    }

    public void ButtonActionBoxGet()
    {
        // mTouch blocks repeat taps while BoxGet runs. A failed collect re-enables tapping; a
        // successful one sets mIsGet and ends further taps.
        if (this.mTouch && !this.mIsGet)
        {
			this.mTouch = false;
			csBGMManager.PlayEffect("Sound_0_19_box_get");
			this.mIsGet = this.mMainController.BoxGet(this.gameObject, this.mClass, this.mMapNumber, this.mMapName, false);
            if (this.mIsGet)
            {
              	this.mTimeBox.SetActive(false);
            }
            else
            {
              	this.mTouch = true;
            }
            // In a tutorial mListener must be set; it hears BoxGet after every tap that passes the
            // guard, whether or not collection succeeded.
            if (this.mTutorial)
            {
              	this.mListener.Listener("BoxGet", null, null);
            }
        }
	}
}
