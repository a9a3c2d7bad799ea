/*
 * Scrolls three layers of clouds leftward in local space, each layer at its own speed, and wraps
 * each cloud from x -17 back to x 17. The three loops share mGoalPos, whose y is overwritten with
 * each cloud's own y before the move, so clouds keep their height.
 */
using UnityEngine;
using System.Collections.Generic;


public class csMainCloudMove : MonoBehaviour 
{
    public List<GameObject> mCloudObj_0 = new List<GameObject>();
    public List<GameObject> mCloudObj_1 = new List<GameObject>();
    public List<GameObject> mCloudObj_2 = new List<GameObject>();
    public float mCloud_0_Speed = 1f;
    public float mCloud_1_Speed = 1.5f;
    public float mCloud_2_Speed = 2f;
    /// <summary>
    /// Only x serves as the target; y is replaced for each cloud every frame.
    /// </summary>
    public Vector3 mGoalPos = new Vector3(-17f,0f,0f);


	// Update is called once per frame
	void Update () 
    {
        if (mCloudObj_0.Count > 0)
        {
            for (int i = 0 ; i < mCloudObj_0.Count ; i ++)
            {
                mGoalPos.y = mCloudObj_0[i].transform.localPosition.y;
                // Moves at the layer speed in units per second; at the default speed of 1, a cloud
                // takes 34 seconds to go from 17 to -17. z is forced to 0.
                Vector2 _myPos = Vector2.MoveTowards(new Vector3(mCloudObj_0[i].transform.localPosition.x, mCloudObj_0[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_0_Speed);
                mCloudObj_0[i].transform.localPosition = new Vector3(_myPos.x, _myPos.y, 0f);

                float _distance = Vector2.Distance(mCloudObj_0[i].transform.localPosition, mGoalPos);


                // Within 0.1 of the left end, the cloud jumps to x 17 at the same height and
                // starts over.
                if (_distance < 0.1f)
                {
                    mCloudObj_0[i].transform.localPosition = new Vector3(17f, mGoalPos.y, 0f);
                }
            }
        }

        if (mCloudObj_1.Count > 0)
        {
            for (int i = 0; i < mCloudObj_1.Count; i++)
            {
                mGoalPos.y = mCloudObj_1[i].transform.localPosition.y;
                Vector2 _myPos = Vector2.MoveTowards(new Vector3(mCloudObj_1[i].transform.localPosition.x, mCloudObj_1[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_1_Speed);
                mCloudObj_1[i].transform.localPosition = new Vector3(_myPos.x, _myPos.y, 0f);

                float _distance = Vector2.Distance(mCloudObj_1[i].transform.localPosition, mGoalPos);


                if (_distance < 0.1f)
                {
                    mCloudObj_1[i].transform.localPosition = new Vector3(17f, mGoalPos.y, 0f);
                }
            }
        }

        if (mCloudObj_2.Count > 0)
        {
            for (int i = 0; i < mCloudObj_2.Count; i++)
            {
                mGoalPos.y = mCloudObj_2[i].transform.localPosition.y;
                Vector2 _myPos = Vector2.MoveTowards(new Vector3(mCloudObj_2[i].transform.localPosition.x, mCloudObj_2[i].transform.localPosition.y), mGoalPos, Time.deltaTime * mCloud_2_Speed);
                mCloudObj_2[i].transform.localPosition = new Vector3(_myPos.x, _myPos.y, 0f);
                float _distance = Vector2.Distance(mCloudObj_2[i].transform.localPosition, mGoalPos);

                if (_distance < 0.1f)
                {
                    mCloudObj_2[i].transform.localPosition = new Vector3(17f, mGoalPos.y, 0f);
                }

            }
        }
	}
}
