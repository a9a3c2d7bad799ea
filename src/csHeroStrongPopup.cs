/*
 * Fills a hero enhancement popup that compares the hero at its current enhance level (the mAgo
 * labels) with the next level (the plain labels). ShowHeroStrongValue loads the hero's XML row
 * into mXmlInfo and derives two stat sets: one scaled by the hero's level and one scaled by the
 * level cap. AgoValue and CurrentValue then format the same inputs at level n and n+1 with NGUI
 * color tags. Both helpers read skill fields from mXmlInfo, so it must be loaded before either
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class csHeroStrongPopup : MonoBehaviour {

	public UISprite mHeroSprite;

    public UILabel mAgoLevelLabel;
	public UILabel mAgoMoneyLabel;
	public UILabel mAgoHpLabel;
	public UILabel mAgoAttLabel;
	public UILabel mAgoPer_1_Label;
	public UILabel mAgoPer_2_Label;

    public UILabel mLevelLabel;
    public UILabel mMoneyLabel;
	public UILabel mHpLabel;
	public UILabel mAttLabel;
	public UILabel mPer_1_Label;
	public UILabel mPer_2_Label;

    public Dictionary<string, string> mXmlInfo = new Dictionary<string,string >();
	
    public void ShowHeroStrongValue(int _index , int _strongLevel) 
    {
        gameObject.SetActive(true);
        string _key = csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "Key");
        int _price = int.Parse(csPlayerInfoManager.GetInstance().GetXmlData("Hero", _key, "GradePrice"));


		// This lookup must come before the label helpers, which index mXmlInfo for SkillPer,
		// SkillPer2 and their Add columns; a missing column throws KeyNotFoundException.
		mXmlInfo = csPlayerInfoManager.GetInstance().GetXmlData("Hero" , _key);
		mHeroSprite.spriteName = mXmlInfo["Icon"];
        
		int _addLevel = _strongLevel ;
		mAgoLevelLabel.text = "+" + _addLevel;


		int _addHp = int.Parse(mXmlInfo["MaxHp"]);
		int _addAtt = int.Parse(mXmlInfo["Att"]);
		int _addMoney = int.Parse(mXmlInfo["Money"]);

		// The _drop values start from the same base stats but are scaled by the level cap, not by
		// the hero's level; the enhancement bonus is taken from them.
		int _dropHp = int.Parse(mXmlInfo["MaxHp"]);
		int _dropAtt = int.Parse(mXmlInfo["Att"]);
		int _dropMoney = int.Parse(mXmlInfo["Money"]);

        int _strongLevelPlus = int.Parse(csCashItemInfoManager.GetInstance().GetItemCount("Class_"+mXmlInfo["Class"]+"_MaxLevelPlus"));

        // The cap multiplier is (MaxLevel + purchased plus - 1) * 0.1, applied by
        // MultiplicationInfo; with MaxLevel 5, plus 1 and Att 40 that gives 0.5 and 40 + 20 = 60.
        float _mulValue = float.Parse(mXmlInfo["MaxLevel"]);
        _mulValue += _strongLevelPlus;
        _mulValue--;
        _mulValue *= 0.1f;
        _dropHp = MultiplicationInfo(_dropHp, _mulValue);
        _dropAtt = MultiplicationInfo(_dropAtt, _mulValue);

        // The same formula uses the hero's current level: level 6 gives 0.5, so MaxHp 100 shows
        // 150; level 1 gives 0, and the stats stay as read.
        float _mulValue2 = float.Parse(csPlayerInfoManager.GetInstance().GetHeroInfo(_index, "Level"));
        _mulValue2--;
        _mulValue2 *= 0.1f;
        if(_mulValue2 != 0f)
        {
            _addHp = MultiplicationInfo(_addHp, _mulValue2);
            _addAtt = MultiplicationInfo(_addAtt, _mulValue2);
        }

		AgoValue(_addLevel , _addHp.ToString() , _addAtt.ToString() , _addMoney.ToString(), _dropHp , _dropAtt , _dropMoney);
        _addLevel++;

        mLevelLabel.text = "+" + _addLevel;
        CurrentValue(_addLevel, _addHp.ToString(), _addAtt.ToString(), _addMoney.ToString(), _dropHp, _dropAtt, _dropMoney);
    }

    /// <summary>
    /// Writes the mAgo labels. Each stat is shown in the light color and, above level 0, followed
    /// by a yellow "+bonus"; at level 0 only the base values appear.
    /// </summary>
    void AgoValue(int _stroungLevel,string _hp , string _att , string _money , int _strongHp , int _strongAtt , int _strongMoney) 
    {
		string _hpStr = "[EAE5CFFF]" + _hp + "[-]";
		string _attStr = "[EAE5CFFF]" + _att + "[-]";

		if(_stroungLevel >0)
		{
            // Bonus is ceil(stat * level * 0.1) in float, as the hero's own stats are; at level 3
            // and a cap Hp of 190 the product is just above 57, so it gives 58.
            float _upLevel = _stroungLevel;
            _upLevel *= 0.1f;
            _strongHp = UpGradeValue(_strongHp,_upLevel);
            _strongAtt = UpGradeValue(_strongAtt,_upLevel);
			// Divides first: Money 15 at level 3 gives 7 * 3 = 21, not 22.
			_strongMoney = (_strongMoney/2) * _stroungLevel;

			_hpStr += "[FFD40AFF] +" + _strongHp.ToString() + "[-]";
			_attStr += "[FFD40AFF] +" + _strongAtt.ToString() + "[-]";
		}

        mAgoHpLabel.text = _hpStr;
        mAgoAttLabel.text = _attStr;
        mAgoMoneyLabel.text = "[EAE5CFFF]" + _money;

		if(_stroungLevel >0 ){
			mAgoMoneyLabel.text += "[-][FFD40AFF] +" + _strongMoney.ToString();
		}

		if(mXmlInfo["SkillPer"] == "0")
		{
			mAgoPer_1_Label.text =LO.UILabelString("Text_1_119");
		}else if(_stroungLevel > 0){
            float _addPer = float.Parse(mXmlInfo["SkillPerAdd"]);
            // The skill bonus grows by SkillPerAdd for each of the first 9 levels and by half that
            // after: SkillPerAdd 2 at level 12 gives 2*9 + 1*3 = 21, shown as "+21%".
            if (_stroungLevel > 9)
            {
                float _per2= _addPer / 2;
                _addPer *= 9;
                _per2 *= (_stroungLevel - 9);

                _addPer += _per2;
            }
            else
            {
                _addPer *= _stroungLevel;
            }
			mAgoPer_1_Label.text = "[EAE5CFFF]" +mXmlInfo["SkillPer"] + "[-][FFD40AFF] +" +  _addPer.ToString() + "%";
		}else{
			mAgoPer_1_Label.text = "[EAE5CFFF]" + mXmlInfo["SkillPer"] + "%";
		}

    }

    /// <summary>
    /// Writes the plain labels by the same rules as AgoValue for the next level, and also fills
    /// mPer_2_Label, where SkillPer2Add is integer and grows linearly with no change after level 9.
    /// </summary>
    void CurrentValue(int _stroungLevel, string _hp, string _att, string _money, int _strongHp, int _strongAtt, int _strongMoney) 
    {
		string _hpStr = "[EAE5CFFF]" + _hp + "[-]";
		string _attStr = "[EAE5CFFF]" + _att + "[-]";

		if(_stroungLevel >0)
		{
            float _upLevel = _stroungLevel;
            _upLevel *= 0.1f;
            _strongHp = UpGradeValue(_strongHp, _upLevel);
            _strongAtt = UpGradeValue(_strongAtt, _upLevel);
			_strongMoney = (_strongMoney/2) * _stroungLevel;
		
			_hpStr += "[FFD40AFF] +" + _strongHp.ToString() + "[-]";
			_attStr += "[FFD40AFF] +" + _strongAtt.ToString() + "[-]";
		}

        mHpLabel.text = _hpStr;
        mAttLabel.text = _attStr;
        mMoneyLabel.text = "[EAE5CFFF]" + _money;
		if(_stroungLevel >0 ){
			mMoneyLabel.text += "[-][FFD40AFF] +" + _strongMoney.ToString();
		}

		if(mXmlInfo["SkillPer"] == "0")
		{
			mPer_1_Label.text =LO.UILabelString("Text_1_119");
		}else if(_stroungLevel > 0){
			float _addPer = float.Parse(mXmlInfo["SkillPerAdd"]);
			if(_stroungLevel >9){
				float _per2 = _addPer /2 ;
				_addPer = _addPer * 9;
				_per2 = _per2 * (_stroungLevel - 9);

				_addPer += _per2;
			}else{
				_addPer = _addPer * _stroungLevel;
			}

			mPer_1_Label.text = "[EAE5CFFF]" +mXmlInfo["SkillPer"] + "[-][FFD40AFF] +" +  _addPer.ToString() + "%";
		}

		if(mXmlInfo["SkillPer2"] == "0")
		{
			mPer_2_Label.text =LO.UILabelString("Text_1_119");
		}else if(_stroungLevel > 0){
			int _addPer2 = int.Parse(mXmlInfo["SkillPer2Add"]);
			_addPer2 = _addPer2 * _stroungLevel;
			
			mPer_2_Label.text = "[EAE5CFFF]" +mXmlInfo["SkillPer2"] + "[-][FFD40AFF] +" +  _addPer2.ToString() + "%";
		}
    }

    public void ButtonActionClose() 
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the value plus its scaled part rounded up: 100 with 0.5 gives 150. Because the
    /// multiplier is a float built from 0.1f steps, a product meant to be whole can land just above
    /// it and round up by one.
    /// </summary>
    int MultiplicationInfo(int _value, float _add)
    {
        float _resultValue = _value * _add;
        _resultValue = Mathf.Ceil(_resultValue);

        _value += (int)_resultValue;
        return _value;
    }

    /// <summary>
    /// Returns only the scaled part rounded up, which is the bonus shown after "+": 60 at level 2
    /// (0.2) gives 12.
    /// </summary>
    int UpGradeValue(int _value , float _add)
    {
        float _resultValue = _value * _add;
        _resultValue = Mathf.Ceil(_resultValue);
        _value = (int)_resultValue;
        return _value;
    }
}
