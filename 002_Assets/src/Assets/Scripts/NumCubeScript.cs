/*
 * Shows one number in the bingo grid and colours its label background by state name: "none" for
 * not drawn, "now" for the latest draw and "done" for earlier draws.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumCubeScript : MonoBehaviour {

	public dfLabel CubeNumLabel;
	string CubeNumIndex;
	string CubeStateIndex;

	Dictionary<string,Color32> CubeDictionary = new Dictionary<string,Color32>();

	void Awake(){
		vVarReset();
	}

	void OnDestroy(){
		vVarReset();
	}

	void vVarReset(){
		CubeStateIndex = string.Empty;
		CubeStateIndex = string.Empty;
		CubeDictionary["none"] = new Color32(255,255,255,50);
		CubeDictionary["now"] = new Color32(60,209,214,255);
		CubeDictionary["done"] = new Color32(254,134,0,255);
	}

	public string CubeIndex{
		get{ return CubeNumIndex;}
		set{ 
			CubeNumIndex = value;
			CubeNumLabel.Text = CubeNumIndex;
		}
	}

	public string CubeState{
		get{ return CubeStateIndex;}
		set{ 
			CubeStateIndex = value;
			// Any state other than the three keys set in vVarReset makes the dictionary lookup
			// throw KeyNotFoundException.
			CubeNumLabel.BackgroundColor = CubeDictionary[value];
		}
	}
}
