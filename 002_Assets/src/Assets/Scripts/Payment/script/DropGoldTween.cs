/*
 * Drops two lists of gold sprites into place with a 0.05 s stagger per sprite in list order, each
 * list counting from zero; e.g. the third sprite of either list starts after 0.10 s. Play keeps
 * the groups it starts so Destroy can stop them.
 */
using UnityEngine;
using System.Collections.Generic;
using DaikonForge.Tween;

public class DropGoldTween : MonoBehaviour {

	public List<dfSprite> GoldList1;
	public List<dfSprite> GoldList2;

	List<TweenGroup> tweenGroupList;

	public void Play()
	{
		// Each Play starts a fresh list, so Destroy stops only the groups from the latest Play,
		// and needs Play to have run first.
		tweenGroupList = new List<TweenGroup>();

		float _delayTime1 = 0f;
		float _delayTime2 = 0f;
		GoldList1.ForEach(delegate (dfSprite c) { vSetDropBoxTween(c , _delayTime1); _delayTime1  += 0.05f; });
		GoldList2.ForEach(delegate (dfSprite c) { vSetDropBoxTween(c , _delayTime2); _delayTime2  += 0.05f; });
	}

	void vSetDropBoxTween(dfSprite _dfSprite , float _delayTime)
	{
		// Each sprite starts 25 units lower in y than its current position and bounces back to it
		// while fading in.
		var _posTween = _dfSprite.TweenProperty<Vector3>("RelativePosition" )
			.SetStartValue( new Vector3(_dfSprite.RelativePosition.x , _dfSprite.RelativePosition.y - 25 , _dfSprite.RelativePosition.z) )
				.SetEndValue( _dfSprite.RelativePosition )
				.SetDuration(0.8f)
				.SetDelay(_delayTime)
				.SetEasing(TweenEasingFunctions.Bounce);


		var _opaTween = _dfSprite.TweenProperty<float>("Opacity" )
			.SetDuration( 0.5f )
				.SetStartValue( 0 )
				.SetEndValue( 1 )
				.SetDelay(_delayTime)
				.SetEasing(TweenEasingFunctions.Linear);


		TweenGroup _group = new TweenGroup()
			.SetMode( TweenGroupMode.Concurrent )
			.AppendTween( _posTween , _opaTween);



		_group.Play();

		tweenGroupList.Add(_group);
	}

	public void Destroy()
	{
		tweenGroupList.ForEach(delegate (TweenGroup c) { c.Stop();});
	}
}
