// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite: sizes, pixels and the image bytes kept.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }
	public enum RenderTextureFormat { ARGB32, Depth, Default }

	public class Texture : Object
	{
		internal int mWidth = 2, mHeight = 2;
		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] mPixels;
		byte[] mImage;

		Texture2D() { }
		public Texture2D(int width, int height) { mWidth = width; mHeight = height; }
		/// <summary>
		/// The format and mipmap arguments are ignored in this stub, while Unity keeps them on the
		/// texture.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		Color[] Pixels
		{
			get
			{
				if (mPixels == null || mPixels.Length != mWidth * mHeight) mPixels = new Color[mWidth * mHeight];
				return mPixels;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, mWidth - 1);
			y = Mathf.Clamp(y, 0, mHeight - 1);
			return Pixels[y * mWidth + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) Pixels[y * mWidth + x] = color;
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		/// <summary>
		/// This does nothing in this stub, while Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		// Copies the rectangle of RenderTexture.active to (destX, destY).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y;
					if (sx < rt.width && sy < rt.height) SetPixel(destX + x, destY + y, rt.mPixels[sy * rt.width + sx]);
				}
		}

		// Keeps the image bytes and reads the size from the PNG (or JPEG) header.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				mWidth = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				mHeight = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF && !(data[i + 1] >= 0xC0 && data[i + 1] <= 0xC3))
					i += 2 + (data[i + 2] << 8 | data[i + 3]);
				if (i + 9 >= data.Length || data[i] != 0xFF) return false;
				mHeight = data[i + 5] << 8 | data[i + 6];
				mWidth = data[i + 7] << 8 | data[i + 8];
			}
			else return false;
			// Only the bytes are kept and no pixels are decoded, so GetPixel afterwards gives
			// default colors, unlike Unity, which fills the pixels from the image.
			mImage = data;
			mPixels = null;
			return true;
		}
	}

	// Its pixels are what GL drew into it while it was active.
	public sealed class RenderTexture : Texture
	{
		public static RenderTexture active;
		internal Color[] mPixels;
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { mWidth = width; mHeight = height; mPixels = new Color[width * height]; }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect textureRect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, textureRect = rect }; }
	}
}
