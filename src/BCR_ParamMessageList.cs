/*
 * Asset type holding one message sheet per category; BCR_ParamMessageManager.Initialize turns each
 * field's list into a BCR_ParamMessage, so every field must be assigned when that runs.
 */
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
// メッセージ リスト クラス
//---------------------------------------------------------------------------------------------------------
public class BCR_ParamMessageList : ScriptableObject
{
	/// <summary>
	/// Each field feeds one Sheet value in BCR_ParamMessageManager, for example sys for
	/// Sheet.System.
	/// </summary>
	public BCR_List_MessageData	sys;
	public BCR_List_MessageData	ingame;
	public BCR_List_MessageData tutorial;
	public BCR_List_MessageData battle;
	public BCR_List_MessageData	character;
	public BCR_List_MessageData	loadout;
	public BCR_List_MessageData	armour;
	public BCR_List_MessageData	ability;
	public BCR_List_MessageData	title;
	public BCR_List_MessageData	skill;
	public BCR_List_MessageData subtitles;
	public BCR_List_MessageData ui;
	public BCR_List_MessageData	talk;
	public BCR_List_MessageData dailymission;
	public BCR_List_MessageData	attribute;

	public BCR_ParamMessageList()
	{
	}
}
