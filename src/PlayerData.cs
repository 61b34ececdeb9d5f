/*
 * Holds one participant in friend lists, leaderboards and tournaments. Fields marked NonSerialized
 * (remainingScore, avatar, position, flag) exist only at runtime and are left out by serializers
 * that honour that attribute.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerData
{
	public string userId;
	public string userName;
	public string facebookUserId;
	public string facebookUserName;
	public string avatarUrl;
	public string avatarFilename;
	
	public int score;
	public int newScore;

	public bool isMe;
	public bool isFacebook;

	[NonSerialized]
	public int remainingScore;

	[NonSerialized]
	public Sprite avatar;
	[NonSerialized]
	public int position;

	public string flagFilename;

	[NonSerialized]
	public Sprite flag;

	public PlayerData()
	{
	}

	/// <summary>
	/// Copies every field except newScore. The sprites are shared references and are not
	/// duplicated.
	/// </summary>
	public void CopyFrom(PlayerData p)
	{
		userId = p.userId;
		userName = p.userName;
		facebookUserId = p.facebookUserId;
		facebookUserName = p.facebookUserName;
		avatarUrl = p.avatarUrl;
		avatarFilename = p.avatarFilename;

		score = p.score;
		isMe = p.isMe;
		isFacebook = p.isFacebook;
		remainingScore = p.remainingScore;

		avatar = p.avatar;
		position = p.position;
		flagFilename = p.flagFilename;
		flag = p.flag;

	}



}
