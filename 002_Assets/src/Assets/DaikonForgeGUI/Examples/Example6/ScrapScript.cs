/*
 * Destroys the object in Self one second after Start, using a coroutine wait.
 */
using UnityEngine;
using System.Collections;

public class ScrapScript : MonoBehaviour 
{
	[SerializeField]
	private GameObject Self;

	private void Start()
	{
		StartCoroutine(ClearFunction());
	}

	private IEnumerator ClearFunction()
	{
		yield return new WaitForSeconds(1.0f);

		DestroyImmediate(Self);
	}
}
