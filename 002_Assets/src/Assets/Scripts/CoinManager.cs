/*
 * Drops a stream of coins from a prefab loaded in Start, one at a time with a random pause, and
 * then runs a callback. ShowCoinEffect starts StartCreateCoin, which waits on WaitCreateCoin once
 * per coin until mCoinQuantity coins exist or mIsCoinCreating is cleared. StopCoinEffect clears
 * that flag, stops the coroutines and runs its own callback in place of the one passed to
 * ShowCoinEffect. Start must run before a show call, because each coin instantiates mCoin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinManager : MonoBehaviour
{
	private GameObject mCoin;

	private System.Action mCallBack;

	private int mCoinQuantity = 200;

	private float mMinCreateGap = 0.05f;

	private float mMaxCreateGap = 0.08f;

	private float mLastCoinGap;

	private bool mIsCoinCreating = false;

	public int CoinQuantity
	{
		set
		{
			mCoinQuantity = value;
		}
	}

	public float MinCreateGap
	{
		set
		{
			mMinCreateGap = value;
		}
	}

	public float MaxCreateGap
	{
		set
		{
			mMaxCreateGap = value;
		}
	}
	
	void Start ()
	{
		mCoin = Resources.Load( "Prefab/GSCoinOther", typeof( GameObject ) ) as GameObject;
	}

	public void ShowCoinEffect( System.Action callback )
	{
		// A second call while coins are still being made is ignored, so its callback is never run.
		if( mIsCoinCreating ) return;

		mIsCoinCreating = true;
		StartCoroutine( StartCreateCoin( callback ) );
	}

	public void StopCoinEffect( System.Action callback )
	{
		mIsCoinCreating = false;
		StopAllCoroutines();
		
		this.mCallBack = callback;
		mCallBack();
	}

	IEnumerator StartCreateCoin( System.Action callback )
	{
		int i = 0;
		while( i < mCoinQuantity )
		{
			if( !mIsCoinCreating ) break;

			yield return StartCoroutine( WaitCreateCoin() );
			
			i ++;
		}

		mIsCoinCreating = false;
		
		this.mCallBack = callback;
		mCallBack();
	}
	
	IEnumerator WaitCreateCoin()
	{
		GameObject coin = Instantiate( mCoin ) as GameObject;
		coin.name = "Coin";
		coin.transform.parent = gameObject.transform;
		
		float gap = UnityEngine.Random.RandomRange( -1.6f, 1.6f );
		
		// Moves a new x away from a previous x that is within 0.2 of it. For example, with a last
		// x of 1.5 and a new x of 1.45, 1.45+0.2 gives 1.65, which is above 1.6, so x becomes
		// 1.25.
		if( Mathf.Abs( gap - mLastCoinGap ) <= 0.2f )
		{
			if( gap + 0.2f > 1.6f ) gap -= 0.2f;
			else gap += 0.2f;
		}
		mLastCoinGap = gap;
		
		coin.transform.localPosition = new Vector3( gap, 1.5f, -0.6f );
		CoinControl script = coin.AddComponent<CoinControl>();
		
		Rigidbody rig = coin.GetComponent<Rigidbody>();
		
		// The pause before the next coin is a random value in seconds between the two settable
		// gaps.
		float showGap = UnityEngine.Random.RandomRange( mMinCreateGap, mMaxCreateGap );
		
		yield return new WaitForSeconds( showGap );
	}
}
