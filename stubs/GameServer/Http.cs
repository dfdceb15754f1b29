// Stand-in for the company's game server: its HTTP side (server list, photo uploads, pictures, pages), reached as the client's proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Text;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		private readonly Dictionary<string, byte[]> mPhotos = new Dictionary<string, byte[]>();	// uploaded photos by path
		private int mPhotoSerial;

		private void ServeHttp(TcpClient tcp)
		{
			try
			{
				using (tcp)
				{
					NetworkStream stream = tcp.GetStream();
					StringBuilder head = new StringBuilder();
					int b;
					while (head.Length < 65536 && (b = stream.ReadByte()) >= 0)
					{
						head.Append((char) b);
						if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
					}
					string[] lines = head.ToString().Split('\n');
					string[] request = lines[0].Trim().Split(' ');
					int length = 0;
					foreach (string line in lines)
						if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) int.TryParse(line.Substring(15).Trim(), out length);
					byte[] posted = new byte[length];
					for (int read = 0, n; read < length && (n = stream.Read(posted, read, length - read)) > 0; read += n) { }
					string target = request.Length > 1 ? request[1] : "/";
					Uri uri;
					string path = Uri.TryCreate(target, UriKind.Absolute, out uri) ? uri.AbsolutePath : target.Split('?')[0];
					string lower = path.ToLowerInvariant();

					string type, status = "200 OK";
					byte[] body;
					if (lower.EndsWith("mj.php"))
					{
						type = "application/json";
						body = Encoding.UTF8.GetBytes("[\"" + Host + "\", " + (Port + 1) + ", " + (Port + 1) + ", \"" + ProxyKey + "\", 1, 0, \"IN\"]");
					}
					else if (lower.EndsWith("upload_photo.php"))
					{
						type = "text/plain";
						string url = SavePhoto(System.Web.HttpUtility.ParseQueryString(uri != null ? uri.Query : "").Get("session"), posted);
						if (url == null) status = "403 Forbidden";
						body = Encoding.UTF8.GetBytes(url ?? "no such session");
					}
					else if ((body = Photo(path)) != null)
						type = lower.EndsWith(".jpg") ? "image/jpeg" : "image/png";
					else if (lower.EndsWith(".png") || lower.EndsWith(".jpg"))
					{
						type = "image/png";
						int seed = 0;
						foreach (char c in path) seed = seed * 31 + c;
						body = Png(4, 4, seed);
					}
					else
					{
						type = "text/html; charset=utf-8";
						body = Encoding.UTF8.GetBytes("<html><body><p>Bollywood Tambola game server stand-in: " + path + "</p></body></html>");
					}
					Log("http " + (request.Length > 0 ? request[0] : "?") + " " + target + " -> " + status + " " + type + " " + body.Length + " bytes");
					byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
				}
			}
			catch (Exception e)
			{
				Log("http error " + e.Message);
			}
		}

		// An uploaded picture becomes the photo of the session's user, served at the URL returned (null: no such session).
		private string SavePhoto(string session, byte[] picture)
		{
			lock (mLock)
			{
				User u;
				if (session == null || picture.Length == 0 || !mBySession.TryGetValue(session, out u)) return null;
				string path = "/photos/" + u.Id + "-" + (++mPhotoSerial) + (picture[0] == 0xFF ? ".jpg" : ".png");
				mPhotos[path] = picture;
				u.Photo = "http://" + Host + ":" + Port + path;
				return u.Photo;
			}
		}

		private byte[] Photo(string path)
		{
			byte[] picture;
			lock (mLock) return mPhotos.TryGetValue(path, out picture) ? picture : null;
		}

		// A w x h RGB PNG of one colour picked from the seed.
		public static byte[] Png(int w, int h, int seed)
		{
			MemoryStream raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					raw.WriteByte((byte) (seed >> 16));
					raw.WriteByte((byte) (seed >> 8));
					raw.WriteByte((byte) seed);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw.ToArray(), 0, (int) raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			BigEndian(ihdr, 0, (uint) w);
			BigEndian(ihdr, 4, (uint) h);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 2;	// RGB
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void Chunk(MemoryStream png, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			BigEndian(chunk, 0, (uint) data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			Array.Copy(data, 0, chunk, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(chunk, data.Length + 8, crc ^ 0xFFFFFFFF);
			png.Write(chunk, 0, chunk.Length);
		}

		private static void BigEndian(byte[] buf, int at, uint v)
		{
			buf[at] = (byte) (v >> 24);
			buf[at + 1] = (byte) (v >> 16);
			buf[at + 2] = (byte) (v >> 8);
			buf[at + 3] = (byte) v;
		}
	}
}
