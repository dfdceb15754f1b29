/*
 * In Start, rescales and offsets its own control by how much the parent's width changed after
 * Awake.
 */
using UnityEngine;

public class ObjectScaleScript : MonoBehaviour {
	public dfControl ParentObject;
	public float fixRangeX;
	public float fixRangeY;

	
	float originWidthReference;

	void Awake(){
		originWidthReference = ParentObject.Size.x;
	}

	// Use this for initialization
	void Start () {
		// A parent that is 400 wide in Awake and 800 wide in Start gives a ratio of 0.5, so the
		// control's size doubles before it is shifted by fixRangeX and fixRangeY.
		float _relativeScale = originWidthReference / ParentObject.Size.x;
		dfControl controls = this.GetComponent<dfControl>();
		controls.Size = new Vector2(controls.Size.x/_relativeScale, controls.Size.y/_relativeScale);
		controls.RelativePosition = new Vector3(controls.RelativePosition.x - fixRangeX, controls.RelativePosition.y - fixRangeY, 0);
	}
}
