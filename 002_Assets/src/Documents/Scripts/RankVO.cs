/*
 * Serves both as one leaderboard entry and as a container holding six lists of such entries, one
 * per category. An entry holds rank, player id, name, ClimpTimes, a photo path or a default sprite
 * name, and a photo texture. Setting RankData parses the server rows of each category through
 * dataInput and appends them with the Save properties. RankList reads the lists back through the
 * Extract properties and binds them to its scroll panel. RemovePhotoTexture clears loaded textures
 * past a given position in every list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankVO
{
	private int rank;
	private string playerID = string.Empty;
	private string playerName = string.Empty;
	private string climpTimes = string.Empty;
	private string playerPhoto = string.Empty;
	private Texture2D photoTexture;
	private bool isLoadPhoto = false;
	
	private string defaultPhoto = string.Empty;
	/// <summary>
	/// Sprite names indexed by the 1-based number parsed from a default photo file name; valid
	/// numbers run from 1 to 8.
	/// </summary>
	private static readonly List<string> DEFAULT_PHOTO_TEXTURE_NAME = new List<string> {
		"m1", "m2", "m3", "m4",
		"f1", "f2", "f3", "f4"
		};
	
	
	private List<RankVO> earlyFive = new List<RankVO>();
	private List<RankVO> fourCorner = new List<RankVO>();
	private List<RankVO> topLine = new List<RankVO>();
	private List<RankVO> middleLine = new List<RankVO>();
	private List<RankVO> bottomLine = new List<RankVO>();
	private List<RankVO> fullHouse = new List<RankVO>();
	
	public Dictionary<string, object> RankData
	{
		set
		{
			// Each key is read with the dictionary indexer, so all six keys must be present. A
			// value that is not a string[][] becomes null, and that category is skipped.
			string[][] _earlyFive = value["EarlyFive"] as string[][];
			string[][] _fourCorner = value["FourCorner"] as string[][];
			string[][] _topLine = value["TopLine"] as string[][];
			string[][] _middleLine = value["MiddleLine"] as string[][];
			string[][] _bottomLine = value["BottomLine"] as string[][];
			string[][] _fullHouse = value["FullHouse"] as string[][];
			int arrayLength;
			
			if(_earlyFive != null) 
			{
				arrayLength = _earlyFive.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					// Position i in the server array becomes rank i + 1. Rows are appended to the
					// existing lists, so setting RankData again adds the entries a second time.
					this.SaveEarlyFive = this.dataInput(_earlyFive[i], i);
				}
			}
			
			if(_fourCorner != null) 
			{
				arrayLength = _fourCorner.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					this.SaveFourCorner = this.dataInput(_fourCorner[i], i);
				}
			}
			
			if(_topLine != null) 
			{
				arrayLength = _topLine.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					this.SaveTopLine = this.dataInput(_topLine[i], i);
				}
			}
			
			if(_middleLine != null) 
			{
				arrayLength = _middleLine.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					this.SaveMiddleLine = this.dataInput(_middleLine[i], i);
				}
			}
			
			if(_bottomLine != null) 
			{
				arrayLength = _bottomLine.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					this.SaveBottomLine = this.dataInput(_bottomLine[i], i);
				}
			}
			
			if(_fullHouse != null) 
			{
				arrayLength = _fullHouse.Length;
				for (int i = 0; i < arrayLength; i++) 
				{
					this.SaveFullHouse = this.dataInput(_fullHouse[i], i);
				}
			}
		}
	}
	
	/// <summary>
	/// Each row needs at least four fields: player id, name, ClimpTimes and photo path.
	/// </summary>
	private RankVO dataInput(string[] _data , int _rank)
	{
		RankVO tempRank = new RankVO();
		tempRank.Rank = _rank + 1;
		tempRank.PlayerID = _data[0];
		tempRank.PlayerName = _data[1];
		tempRank.ClimpTimes = _data[2];
		
		// Example: a path ending in default_pic/a-3.png has default_pic as its second-to-last
		// segment. The file name then splits on '-' and '.' into a, 3 and png, and 3 selects index
		// 2, which is m3. Any other path is kept whole as PlayerPhoto.
		string[] _photoArray = _data[3].Split('/');	
		if(_photoArray[_photoArray.Length - 2] == "default_pic") //如果玩家沒有取照片
		{
			string[] default_photo_array = _photoArray[_photoArray.Length - 1].Split('-','.');
			tempRank.DefaultPhoto = DEFAULT_PHOTO_TEXTURE_NAME[Convert.ToInt32(default_photo_array[1]) - 1];
		}
		else
		{
			tempRank.PlayerPhoto = _data[3];
		}
		
		// Copies the container's own flag, which is false unless IsLoadPhoto was set on it.
		tempRank.IsLoadPhoto = isLoadPhoto;
		
		return tempRank;
	}
	
	public void RemovePhotoTexture(int _saveDataNum)
	{
		this.photoTextureRemove(this.earlyFive, _saveDataNum);
		this.photoTextureRemove(this.fourCorner, _saveDataNum);
		this.photoTextureRemove(this.topLine, _saveDataNum);
		this.photoTextureRemove(this.middleLine, _saveDataNum);
		this.photoTextureRemove(this.bottomLine, _saveDataNum);
		this.photoTextureRemove(this.fullHouse, _saveDataNum);
	}
	
	
	private void photoTextureRemove(List<RankVO> _data, int _saveDataNum)
	{
		int len = _data.Count;
		// Example: with 20 entries and 15 kept, indices 19 down to 15 lose their texture, while a
		// list of 15 or fewer is left alone. Entries stay in the list; only photoTexture is
		// cleared.
		if(len > _saveDataNum)
		{
			RankVO removeData;
			for(int i = len - 1; i >= _saveDataNum; i--)
			{
				removeData = _data[i];
				removeData.photoTexture = null;
			}
		}
	}
	
	
	public int Rank
	{
		get
		{
			return this.rank;
		}
		set
		{
			this.rank = value;
		}
	}
	public string PlayerID
	{
		get
		{
			return this.playerID;
		}
		set
		{
			this.playerID = value;
		}
	}
	
	public string PlayerName
	{
		get
		{
			return this.playerName;
		}
		set
		{
			this.playerName = value;
		}
	}
	
	public string ClimpTimes
	{
		get
		{
			return this.climpTimes;
		}
		set
		{
			this.climpTimes = value;
		}
	}
	
	public string PlayerPhoto
	{
		get
		{
			return this.playerPhoto;
		}
		set
		{
			this.playerPhoto = value;
		}
	}
	
	public Texture2D PhotoTexture
	{
		get
		{
			return this.photoTexture;
		}
		set
		{
			photoTexture = value;
		}
	}
	
	public bool IsLoadPhoto
	{
		get
		{
			return this.isLoadPhoto;
		}
		set
		{
			this.isLoadPhoto = value;
		}
	}
	
	public string DefaultPhoto
	{
		get
		{
			return this.defaultPhoto;
		}
		set
		{
			this.defaultPhoto = value;
		}
	}
	
	/// <summary>
	/// The Save properties are write-only appenders, and the Extract getters return the live lists
	/// rather than copies.
	/// </summary>
	public RankVO SaveEarlyFive
	{
		set
		{
			this.earlyFive.Add(value);
		}
	}
	
	public List<RankVO> ExtractEarlyFive
	{
		get
		{
			return this.earlyFive;
		}
	}
	
	public RankVO SaveFourCorner
	{
		set
		{
			this.fourCorner.Add(value);
		}
	}
	
	public List<RankVO> ExtractFourCorner
	{
		get
		{
			return this.fourCorner;
		}
	}
	
	
	public RankVO SaveTopLine
	{
		set
		{
			this.topLine.Add(value);
		}
	}
	
	public List<RankVO> ExtractTopLine
	{
		get
		{
			return this.topLine;
		}
	}
	
	public RankVO SaveMiddleLine
	{
		set
		{
			this.middleLine.Add(value);
		}
	}
	
	public List<RankVO> ExtractMiddleLine
	{
		get
		{
			return this.middleLine;
		}
	}
	
	public RankVO SaveBottomLine
	{
		set
		{
			this.bottomLine.Add(value);
		}
	}
	
	public List<RankVO> ExtractBottomLine
	{
		get
		{
			return this.bottomLine;
		}
	}
	
	public RankVO SaveFullHouse
	{
		set
		{
			this.fullHouse.Add(value);
		}
	}
	
	public List<RankVO> ExtractFullHouse
	{
		get
		{
			return this.fullHouse;
		}
	}
}
