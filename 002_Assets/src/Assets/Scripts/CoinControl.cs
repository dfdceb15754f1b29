/*
 * Spins each coin by a random per-frame rotation, destroys it once it drops below local y -1.3,
 * and makes its collider a trigger after its first collision.
 */
using UnityEngine;

public class CoinControl : MonoBehaviour 
{
	private Vector3 mRotation = Vector3.zero;

	void Start () {

		mRotation = new Vector3(UnityEngine.Random.RandomRange(-1.0f, 1.0f), UnityEngine.Random.RandomRange(0.0f, 1.0f), 0.0f);
	}

	void Update () {
		transform.Rotate(mRotation * 10.0f);
		if(transform.localPosition.y < -1.3f)
		{
			Destroy(gameObject);

		}
	
	}


	private void OnCollisionEnter(Collision collision)
	{
		Collider collider = GetComponent<Collider>();
		collider.isTrigger = true;
	}

}
