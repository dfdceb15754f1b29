/*
 * Erases holes in a mask as the pointer moves. While NowInput is true, FixedUpdate turns the mouse
 * into world space and, if it falls inside CanvasRect, scales it to screen pixels in
 * mNewHolePosition. After each render, OnPostRender clears to transparent on the first frame, then
 * draws the eraser material as a GL quad at that point.
 */
using UnityEngine;

public class MaskCamera : MonoBehaviour
{
	#region Members

	[SerializeField]
	public GameObject mMaskScratchObject;

	[SerializeField]
	private Material mEraserMaterial;

	Rect mScratchRect;

	bool mFirstFrame;

	Vector2? mNewHolePosition;

	bool mNowInput;

	#endregion


	#region MonoBehaviour

	void Start()
	{
		mFirstFrame = true;
	}

	void FixedUpdate()
	{
		// This is reset every fixed step, so a hole is drawn only for steps where input is on and
		// inside the rect.
		mNewHolePosition = null;

		if(! mNowInput)
		{
			return;
		}

		Vector2 mousePosition = camera.ScreenToWorldPoint(Input.mousePosition);

		if(mScratchRect.Contains(mousePosition))
		{			
			// This scales the world offset to pixels. For example, a 2-unit-wide rect, an
			// 800-pixel-wide screen and a mouse 0.5 units past xMin give x = 200.
			mNewHolePosition = new Vector2((Screen.width/mScratchRect.width) * (mousePosition.x - mScratchRect.xMin), (Screen.height/mScratchRect.height) * (mousePosition.y - mScratchRect.yMin));
		}
	}

	#endregion

	#region Public Method

	public bool NowInput
	{
		set
		{
			mNowInput = value;
		}
	}

	public bool FirstFrame
	{
		set
		{
			mFirstFrame = value;
		}
	}

	public Rect CanvasRect
	{
		set
		{
			mScratchRect = value;

			Debug.Log("========== :" + mScratchRect);
		}
	}
	/// <summary>
	/// The pixel centre becomes LoadOrtho's 0..1 space, with a quad the size of the eraser texture
	/// centred on it. For example, a 64-pixel texture at (200,300) on an 800x600 screen spans x
	/// 0.21 to 0.29.
	/// </summary>
	void CutHole(Vector2 imageSize, Vector2 imageLocalPosition)
	{
		Rect imageRect = new Rect(0, 0, 1, 1);
		//uv regular
		Rect mUVRect = new Rect((imageLocalPosition.x  - 0.5f * mEraserMaterial.mainTexture.width) / imageSize.x,
		                        (imageLocalPosition.y  - 0.5f * mEraserMaterial.mainTexture.height) / imageSize.y,
		                        mEraserMaterial.mainTexture.width  / imageSize.x,
		                        mEraserMaterial.mainTexture.height / imageSize.y);
		
		GL.PushMatrix();
		GL.LoadOrtho();
		
		for(int i = 0; i < mEraserMaterial.passCount; i++)
		{
			mEraserMaterial.SetPass(i);
			GL.Begin(GL.QUADS);
			GL.Color(Color.white);
			GL.TexCoord2(imageRect.xMin, imageRect.yMax); GL.Vertex3(mUVRect.xMin, mUVRect.yMax, 0);
			GL.TexCoord2(imageRect.xMax, imageRect.yMax); GL.Vertex3(mUVRect.xMax, mUVRect.yMax, 0);
			GL.TexCoord2(imageRect.xMax, imageRect.yMin); GL.Vertex3(mUVRect.xMax, mUVRect.yMin, 0);
			GL.TexCoord2(imageRect.xMin, imageRect.yMin); GL.Vertex3(mUVRect.xMin, mUVRect.yMin, 0);
			GL.End();
			
		}
		
		GL.PopMatrix();
	}
	void OnPostRender()
	{
		if(mFirstFrame)
		{
			mFirstFrame = false;
			// Only colour is cleared, not depth, so the mask starts fully transparent.
			GL.Clear(false, true, new Color(0,0,0,0));
		}
		
		if(mNewHolePosition != null)
		{
			CutHole(new Vector2(Screen.width, Screen.height), mNewHolePosition.Value);
		}
	}
	#endregion
	
	public void ClearMask()
	{
		GL.Clear(false, true, Color.white);
	}
}
