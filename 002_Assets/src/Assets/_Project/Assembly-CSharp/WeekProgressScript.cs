/*
 * Forwards week data in order to a serialized list of WeekDayScript cells: day numbers, per-row
 * reward state, and requests for today's tip position.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeekProgressScript : MonoBehaviour
{
    [SerializeField] private List<WeekDayScript>                mProgressContent;
    public void SetDateState(int _weekNum)
    {
        for( int i = 0 ; i < mProgressContent.Count ; i++ )
        {
            // Numbers the cells consecutively from _weekNum + 1, e.g. 7 gives 8 to 14 for seven
            // cells.
            mProgressContent[i].Set(1 + _weekNum + i);
        }
    }
    public void SetRewardState(List<string[]> _data,string _haveCard)
    {
        for (int i = 0; i < _data.Count; i++)
        {
            // Column 1 is the card count and column 2 is the state, so each row needs at least
            // three columns, with one cell per row.
            mProgressContent[i].SetRewardAndDayState(_data[i][1], _data[i][2], _haveCard);
        }
    }
    public void GetTodayTipPosition()
    {
        for (int i = 0; i < mProgressContent.Count; i++)
        {
            mProgressContent[i].GetTip();
        }
    }
}
